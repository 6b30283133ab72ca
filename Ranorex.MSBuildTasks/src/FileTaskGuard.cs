using System;
using System.Threading;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.MSBuildTasks
{
    /// <summary>
    /// Tasks like GenerateRepository need to synchronize with each other when they access the same file/folder.
    /// This just ensures that all Tasks are lock-protected if they desire to do so.
    /// Be careful how you use it: Failure to call Dispose will introduce dead locks.
    /// </summary>
    internal sealed class FileTaskGuard : IDisposable
    {
        /// <summary>
        /// A named Mutex is visible across processes, so parallel builds on the same folder wait
        /// for one another.
        /// </summary>
        private readonly Mutex dirSynch;
        private bool hasLock;

        private FileTaskGuard(AbsoluteDirPath lockPath)
        {
            //Mutex is protected with 1 per folder (casing is ignored because VS uses different casings sometimes)
            dirSynch = new Mutex(false, (StringTools2.FixName("FileTaskGuard" + lockPath.Value)));
        }

        public void Dispose()
        {
            // Release only when the wait succeeded; releasing a mutex that is not owned throws.
            if (hasLock)
                dirSynch.ReleaseMutex();
            dirSynch.Dispose();
        }

        internal static FileTaskGuard Enter(AbsoluteDirPath lockPath)
        {
            var guard = new FileTaskGuard(lockPath);
            // After 30 seconds the guard continues without the lock; hasLock stays false and
            // callers run unprotected.
            guard.hasLock = guard.dirSynch.WaitOne(TimeSpan.FromSeconds(30));
            return guard;
        }
    }
}
