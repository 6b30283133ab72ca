/*
 * Reads and changes the whitelisted process names in the Win32 plugin configuration, saving to
 * user settings after each change and refreshing the whitelisting pad. The activate and add
 * methods work on Configuration.Current, while the pad built by CreateWhitelistingPadControl reads
 * and writes through the injected configuration factory. Only the most recently created pad view
 * model is refreshed, and updates before any pad exists do nothing.
 */
using System;
using System.Linq;
using System.Windows;
using Ranorex.Common.Types;
using Ranorex.Controls.Whitelisting.Views;
using Ranorex.Core;
using Ranorex.Core.ProcessHandling;

namespace Ranorex.Controls.Services
{
    internal sealed class WhitelistingService : IWhitelistingService
    {
        private readonly Func<Configuration> config;
        private WhitelistingPadViewModel? padViewModel;

        public WhitelistingService(Func<Configuration> config)
        {
            this.config = config;
        }

        /// <summary>
        /// Replaces the whole list, so names not passed are dropped; calling it with no names
        /// clears the list.
        /// </summary>
        public void ActivateWhitelist(params CIName[] processNames)
        {
            Configuration.Current.Plugins.Win32.WhitelistedProcesses =
                processNames.Select(n => n.Value).ToArray();
            Configuration.Current.TrySaveToUserSettings();
            UpdateWhitelistingPadControl();
        }

        public void AddSingleProcessToWhitelist(CIName processName)
        {
            // Stored names are converted to CIName and de-duplicated under its equality before the
            // check; if the name is already present, nothing is saved or refreshed.
            var processList = Configuration.Current.Plugins.Win32.WhitelistedProcesses
                .Select(n => (CIName) n)
                .Distinct()
                .ToList();

            if (processList.Contains(processName)) return;
            processList.Add(processName);
            Configuration.Current.Plugins.Win32.WhitelistedProcesses =
                processList.Select(n => n.Value).ToArray();
            Configuration.Current.TrySaveToUserSettings();
            UpdateWhitelistingPadControl();
        }

        public WhitelistingPadView CreateWhitelistingPadControl(Window mainWindow)
        {
            var processLogic = new ProcessLogic();
            // The getter gives the pad a de-duplicated copy of the list, and the setter stores the
            // pad's array and saves it at once.
            var processConfigLogic = new ProcessConfigLogic(() =>
                {
                    return config().Plugins.Win32.WhitelistedProcesses
                        .Select(n => (CIName)n)
                        .Distinct()
                        .Select(n => n.Value)
                        .ToArray();
                }, a =>
                {
                    config().Plugins.Win32.WhitelistedProcesses = a;
                    config().TrySaveToUserSettings();
                });

            this.padViewModel = new WhitelistingPadViewModel(processLogic, processConfigLogic, mainWindow);
            return new WhitelistingPadView
            {
                DataContext = this.padViewModel
            };
        }

        public bool IsProcessOnWhitelist(CIName processName)
        {
            return Configuration.Current.Plugins.Win32.WhitelistedProcesses
                .Any(pn => (CIName)pn == processName);
        }

        public void UpdateWhitelistingPadControl()
        {
            this.padViewModel?.Update();
        }
    }
}
