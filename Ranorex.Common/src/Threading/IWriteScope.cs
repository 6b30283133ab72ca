using System;

namespace Ranorex.Common.Threading
{
    /// <summary>
    /// Read and write access to a guarded value while the scope is held; dispose it to release the lock.
    /// </summary>
    public interface IWriteScope<T> : IDisposable
    {
        T Value { get; set; }
    }
}
