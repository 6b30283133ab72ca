using System;

namespace Ranorex.Plugin.Wpf.Core.Common
{
    /// <summary>
    /// Access to the value of a <see cref="Locked{T}"/> while its lock is held; disposing releases the lock.
    /// </summary>
    internal interface IWriteScope<T> : IDisposable
    {
        T Value { get; set; }
    }
}
