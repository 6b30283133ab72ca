/*
 * Adds a typed parameter by casting; a parameter of another type throws InvalidCastException, and
 * null for a value-type T throws NullReferenceException.
 */
using System;

namespace Ranorex.Dex.Client.Common
{
    /// <summary>
    /// Command with a typed parameter.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommand
    {
        public DelegateCommand(Action<T> execute)
            : base(p => execute((T)p))
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
            : base(p => execute((T)p), p => canExecute((T)p))
        {
        }
    }
}
