using System;

namespace Ranorex.Common.Threading
{
    /// <summary>
    /// Read access to a guarded value while the scope is held; dispose it to release the lock.
    /// </summary>
    public interface IReadScope<T> : IDisposable
    {
        T Value { get; }
    }
}
