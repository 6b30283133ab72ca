/*
 * Every 2.5 seconds, checks how long it has been since the last keyboard or mouse input and raises
 * UserIsActive or UserIsInactive when the active state flips. A user counts as active while the
 * idle time is at most the limit, which is 300,000 ms unless SetTimelimitForInactivity changes it.
 * A one-shot timer is restarted after each poll, so polls never overlap.
 */
using System;
using System.Timers;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Detects if the user has been active. 
    /// Can be configured by SetTimelimitForInactivity.
    /// </summary>
    internal sealed class UserActiveDetection : IDisposable
    {
        private bool isActive;

        private const double CheckInterval = 2500; // every 2.5 seconds

        /// <summary>
        /// In milliseconds, compared against the difference between Environment.TickCount and the
        /// last input tick.
        /// </summary>
        private int TimelimitBeforeBeingMarkedAsInActive = 300000;// 5 Minutes

        private readonly Timer timer = new Timer();

        public event LicenseReleaser.MachineStateChangedHandler UserIsInactive;

        public event LicenseReleaser.MachineStateChangedHandler UserIsActive;

        #region Constructor

        /// <summary>
        /// Initializes an <see cref="UserActiveDetection"/> instance.
        /// </summary>
        public UserActiveDetection()
        {
            timer.Elapsed += TimerElapsedEventHandler;
            timer.Interval = CheckInterval;
            timer.AutoReset = false;
            timer.Enabled = true;
        }
        #endregion

        public bool IsActive
        {
            get { return isActive; }
            private set
            {
                // Events fire only on a change, and the field starts false, so the first poll that
                // finds recent input raises an event.
                if (isActive == value) return;

                isActive = value;
                if (isActive && UserIsInactive != null)
                    UserIsInactive(this);

                if (!isActive && UserIsActive != null)
                    UserIsActive(this);
            }
        }

        /// <summary>
        /// Stops the timer.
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
                var lastInput = new NativeMethods.LastInputInfo();
                lastInput.DwTime = 0;
                // GetLastInputInfo requires CbSize to hold the structure size before the call.
                lastInput.CbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(lastInput);
                // If the call fails, IsActive keeps its previous value until a later poll
                // succeeds.
                if (NativeMethods.GetLastInputInfo(ref lastInput))
                {
                    var lastInputTicks = lastInput.DwTime;
                    // Both values are milliseconds since system start. Example: a TickCount of
                    // 1,000,000 and a DwTime of 700,000 give 300,000, which equals the default
                    // limit and still counts as active.
                    var idleTime = Environment.TickCount - lastInputTicks;

                    IsActive = idleTime <= TimelimitBeforeBeingMarkedAsInActive;
                }
            }
            finally
            {
                timer.Start();
            }
        }

        #endregion
        internal void SetTimelimitForInactivity(int timelimit)
        {
            // Takes milliseconds and takes effect at the next poll.
            TimelimitBeforeBeingMarkedAsInActive = timelimit;
        }
    }

}
