using System;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Watches the machine state (user activity, screen saver, shutdown/standby) to tell
    /// when a floating license should be given back to the License Manager.
    /// </summary>
    internal sealed class LicenseReleaser : IDisposable
    {
        public delegate void MachineStateChangedHandler(object sender);

        private readonly UserActiveDetection userActive = new UserActiveDetection();
        private readonly ScreenSaverDetection screenSaver = new ScreenSaverDetection();
        private readonly ShutDownDetection shutDown = new ShutDownDetection();

        /// <summary>
        /// Raised when the user becomes active or inactive, the screen saver starts or stops,
        /// or the machine resumes from standby.
        /// </summary>
        public event MachineStateChangedHandler MachineStateChanged;

        /// <summary>
        /// Raised when the machine shuts down or enters standby.
        /// </summary>
        public event MachineStateChangedHandler ReleaseLicenseImmediatly;

        public LicenseReleaser()
        {
            userActive.UserIsActive += OnMachineStateChanged;
            userActive.UserIsInactive += OnMachineStateChanged;
            screenSaver.ScreenSaverIsRunning += OnMachineStateChanged;
            screenSaver.ScreenSaverIsNotRunning += OnMachineStateChanged;
            shutDown.Resume += OnMachineStateChanged;
            shutDown.ShuttingDown += sender => ReleaseLicenseImmediatly?.Invoke(sender);
        }

        /// <summary>
        /// True while the user is active and no screen saver runs.
        /// </summary>
        public bool ShouldHoldLicense()
        {
            return userActive.IsActive && !screenSaver.IsRunning;
        }

        /// <summary>
        /// Sets the time in milliseconds without input after which the user counts as inactive.
        /// </summary>
        public void SetInactiveTimelimit(int timelimit)
        {
            userActive.SetTimelimitForInactivity(timelimit);
        }

        public void Dispose()
        {
            userActive.Dispose();
            screenSaver.Dispose();
            shutDown.Dispose();
        }

        private void OnMachineStateChanged(object sender)
        {
            MachineStateChanged?.Invoke(sender);
        }
    }
}
