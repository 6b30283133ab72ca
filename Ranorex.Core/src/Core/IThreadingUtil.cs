/*
 * Debug assertions that check whether code runs on a registered main thread.
 */
namespace Ranorex.Core
{
    internal interface IThreadingUtil
    {
        void DebugAssertMainThread();

        void DebugAssertNotMainThread();

        void DebugRegisterMainThread();
    }
}
