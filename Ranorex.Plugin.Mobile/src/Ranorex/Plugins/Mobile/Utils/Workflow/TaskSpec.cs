using System;

namespace Ranorex.Plugins.Mobile.Utils.Workflow
{
    /// <summary>
    /// A piece of work run by <see cref="Workflow"/>, with the result it has until the work ends.
    /// After the run, holds the work's result or the error that ended it.
    /// </summary>
    internal sealed class TaskSpec<T>
    {
        public TaskSpec(Func<T> work, T defaultResult = default(T))
        {
            Work = work ?? throw new ArgumentNullException(nameof(work));
            Result = defaultResult;
        }

        public Func<T> Work { get; }

        public T Result { get; internal set; }

        public Exception Error { get; internal set; }
    }
}
