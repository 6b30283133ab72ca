/*
 * Turns Windows session and power notifications from SystemEvents into two events. ShuttingDown is
 * raised for session ending, session ended and suspend, and Resume is raised for resume from
 * suspend. The handlers are attached in the constructor and must be detached by Dispose.
 */
using System;
using Microsoft.Win32;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Detects if the PC is entering the standby mode or is shutting down
    /// </summary>
    internal sealed class ShutDownDetection : IDisposable
    {
        public event LicenseReleaser.MachineStateChangedHandler ShuttingDown;

        public event LicenseReleaser.MachineStateChangedHandler Resume;

        public ShutDownDetection()
        {
            // React to shutdown and grant revokal of floating keys
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            SystemEvents.SessionEnded += SystemEvents_SessionEnded;
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;
        }

        public void Dispose()
        {
            // SystemEvents is static and holds its handlers, so without these removals the
            // instance would keep receiving events after disposal.
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            SystemEvents.SessionEnded -= SystemEvents_SessionEnded;
            SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
        }

        private void SendShutDown()
        {
            if (ShuttingDown != null)
                ShuttingDown(this);
        }

        #region Events
        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            // A logoff or shutdown can raise both SessionEnding and SessionEnded, so ShuttingDown
            // may fire twice for one shutdown and handlers should tolerate repeats.
            SendShutDown();
        }

        private void SystemEvents_SessionEnded(object sender, SessionEndedEventArgs e)
        {
            SendShutDown();
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Power modes other than Resume and Suspend, such as status changes, raise nothing.
            if (e.Mode == PowerModes.Resume)
            {
                if (Resume != null)
                    Resume(this);
            }
            else if (e.Mode == PowerModes.Suspend)
            {
                SendShutDown();
            }
        }
        #endregion
    }
}
