/*
 * Contract to register notify-disposable objects and later run a cleanup.
 */
using Ranorex.Libs;

namespace Ranorex.Plugin.Mobile.Utils
{
    internal interface ICleanupManager
    {
        void Cleanup();
        void RegisterForCleanup(INotifyDisposable disposable);
    }
}
