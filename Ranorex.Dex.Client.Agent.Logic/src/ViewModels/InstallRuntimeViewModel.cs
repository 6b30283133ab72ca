/*
 * Wizard page that watches the installed runtime versions while it is active. OnActive starts a
 * repeating 2-second timer whose ticks rescan the versions. OnPause stops and disposes that timer,
 * so OnPause requires a preceding OnActive. When the number of versions changes, the page raises
 * notifications for RuntimeInstalled and CanGoNext and calls CanGoNextChanged. Moving on is
 * allowed even when no runtime is installed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using NLog;

using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Util;
using Timer = System.Timers.Timer;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    internal sealed class InstallRuntimeViewModel : PageViewModel, IInstallRuntimeViewModel
    {
        #region Attributes
        private Timer updateTimer;
        /// <summary>
        /// Because this is true, CanGoNext is true whether or not a runtime is found.
        /// </summary>
        private static readonly bool CanGoNextEvenIfNoRuntimeInstalled = true;
        #endregion
        #region Constructors
        #endregion

        #region Methods
        public void OnActive()
        {
            updateTimer = new Timer( 2000 );
            // Elapsed runs on a thread-pool thread, so Update and its notifications run off the UI
            // thread.
            updateTimer.Elapsed += ( _, __ ) => Update();
            updateTimer.AutoReset = true;
            updateTimer.Enabled = true;
        }

        public void OnPause()
        {
            updateTimer.Enabled = false;
            updateTimer.Dispose();
            updateTimer = null;
        }

        private void Update()
        {
            // Only the counts are compared, so replacing one version with another while the total
            // stays the same raises no notification.
            int previousCount = installed.Count();
            installed = BaseServices.SystemIO.InstalledRanorexVersions();
            if( previousCount != installed.Count() )
            {
                OnPropertyChanged( nameof( RuntimeInstalled ) );
                OnPropertyChanged( nameof( CanGoNext ) );
                CanGoNextChanged();
            }
        }
        #endregion

        #region Properties
        public bool RuntimeInstalled => installed.Any();
        public bool CanGoNext => CanGoNextEvenIfNoRuntimeInstalled || RuntimeInstalled;
        public Action CanGoNextChanged { get; set; }
        /// <summary>
        /// The initial scan happens at construction, so RuntimeInstalled has a value before the
        /// page is first activated.
        /// </summary>
        private IEnumerable<Version> installed = BaseServices.SystemIO.InstalledRanorexVersions();
        #endregion
    }
}
