using System;

namespace Ranorex.Core.ProcessHandling
{
    /// <summary>
    /// The thread context is available to disable the filtering of targets using the whitelist.
    /// This is useful when a reset of elments within the DOM is required.
    /// </summary>
    internal sealed class DisableWhitelistFilteringThreadContext
        : IDisposable
    {
        /// <summary>
        /// One counter per thread. The initializer only affects the thread that runs static
        /// initialization, but 0 is also the default on every other thread.
        /// </summary>
        [ThreadStatic]
        static int _recursionCount = 0;

        bool disposed = false;

        ///<summary>
        /// Creates a new <see cref="DisableWhitelistFilteringThreadContext"/> instance
        ///</summary>
        public DisableWhitelistFilteringThreadContext()
        {
            // Instances nest. Filtering stays off on this thread until every instance created here
            // is disposed.
            SetRecursionCount(GetRecursionCount() + 1);
        }

        /// <summary>
        /// Indicates if the filtering based on the whitelist is currently active.
        /// </summary>
        public static bool FilteringEnabled => 0 >= GetRecursionCount();

        #region IDisposable API

        ///<summary>
        /// Releases resources held by the current <see cref="DisableWhitelistFilteringThreadContext"/> instance
        ///</summary>
        public void Dispose()
        {
            // A second Dispose is ignored. The counter never drops below zero, and disposing on
            // another thread decrements that thread's count instead.
            if (disposed)
            {
                return;
            }

            var cnt = GetRecursionCount();
            if (0 < cnt)
                SetRecursionCount(--cnt);
            disposed = true;
        }

        #endregion

        static int GetRecursionCount() => _recursionCount;
        static void SetRecursionCount(int recursionCount) => _recursionCount = recursionCount;
    }
}
