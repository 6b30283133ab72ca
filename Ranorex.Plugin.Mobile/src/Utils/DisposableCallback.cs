/*
 * Runs a given action when disposed, so a using block triggers it on exit; each Dispose call runs
 * it again.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using System;

    internal class DisposableCallback : IDisposable
    {
        private readonly Action callbackAction;

        public DisposableCallback(Action callbackAction)
        {
            this.callbackAction = callbackAction;
        }

        public void Dispose()
        {
            this.callbackAction();
        }
    }
}
