/*
 * Polls Windows every five seconds for whether a screen saver is running and raises
 * ScreenSaverIsRunning or ScreenSaverIsNotRunning when that state changes. The one-shot timer is
 * restarted at the end of each check, so checks never overlap, and they run on a timer thread
 * until Dispose.
 */
using System;
using System.Timers;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Detects if the screensaver is running
    /// </summary>
    internal sealed class ScreenSaverDetection : IDisposable
    {
        private bool isRunning;

        private const double CheckInterval = 5000; // every five seconds

        private const int SPI_GETSCREENSAVERRUNNING = 114;

        private readonly Timer timer = new Timer();

        public event LicenseReleaser.MachineStateChangedHandler ScreenSaverIsRunning;

        public event LicenseReleaser.MachineStateChangedHandler ScreenSaverIsNotRunning;

        #region Constructor

        /// <summary>
        /// Initializes an <see cref="ScreenSaverDetection"/> instance.
        /// </summary>
        public ScreenSaverDetection()
        {
            timer.Elapsed += TimerElapsedEventHandler;
            timer.Interval = CheckInterval;
            // AutoReset is off so that the handler restarts the timer itself once each check has
            // finished.
            timer.AutoReset = false;
            timer.Enabled = true;
        }
        #endregion

        static bool GetScreenSaverRunning()
        {
            bool isRunning = false;
            NativeMethods.SystemParametersInfo(SPI_GETSCREENSAVERRUNNING, 0, ref isRunning, 0);
            return isRunning;
        }

        public bool IsRunning
        {
            get { return isRunning; }
            private set
            {
                // Events fire only on a change; because the field starts false, nothing is raised
                // until a running screen saver is first seen.
                if (isRunning == value) return;

                isRunning = value;
                if (isRunning && ScreenSaverIsRunning != null)
                    ScreenSaverIsRunning(this);

                if (!isRunning && ScreenSaverIsNotRunning != null)
                    ScreenSaverIsNotRunning(this);
            }
        }

        /// <summary>
        /// Deactivates the timer
        /// </summary>
        public void Dispose()
        {
            timer.Dispose();
        }

        #region Methods
        private void TimerElapsedEventHandler(object sender, ElapsedEventArgs e)
        {
            try
            {
                IsRunning = GetScreenSaverRunning();
            }
            finally
            {
                // Restarting in finally keeps polling going even when the check throws.
                timer.Start();
            }
        }
        #endregion // Methods
    }

}
