/*
 * Registers or removes the native messaging host and the extension's registry entries for the Edge
 * browser, depending on the install mode in EdgeChromiumOptions. Run works in a fixed order:
 * message host first, then extension keys, then the optional store page, and last a success
 * message. Each registry step is repeated for every hive/view pair; a failing pair is logged and
 * does not stop the others. Legacy mode points uninstall at the local machine permutations and at
 * the legacy extension IDs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Microsoft.Win32;

using NLog;

using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Core.Utils.Domain;

namespace Ranorex.Controls.Instrumentation.Workers
{
    internal sealed class EdgeChromiumWorker : MessagePublisher, IWorker
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Relative registry path of the native messaging host entry, passed to the shared create
        /// and delete helpers.
        /// </summary>
        private static readonly string MsgHostKey = @"SOFTWARE\Microsoft\Edge\NativeMessagingHosts\com.ranorex.chrome_msghost";

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged = delegate
        {
        };

        /// <summary>
        /// Copied out of the options at construction, so later changes to the options object do not
        /// affect Run.
        /// </summary>
        private readonly EdgeChromiumOptions.InstallModes installMode;
        /// <summary>
        /// When false, Run skips opening the store page, so the install needs no user interaction.
        /// </summary>
        private readonly bool installAddonWithUiInteraction;
        private readonly bool isLegacyMode;

        public EdgeChromiumWorker(EdgeChromiumOptions options, bool installAddonWithUiInteraction = true)
        {
            this.installMode = options.InstallMode;
            this.installAddonWithUiInteraction = installAddonWithUiInteraction;
            this.isLegacyMode = options.IsLegacyMode;
        }

        #region IWorker Member

        /// <summary>
        /// Always 100; this worker has no intermediate progress to report.
        /// </summary>
        public int Progress
        {
            get { return 100; }
        }

        void RunForAllPermutations(IEnumerable<Tuple<RegistryHive, RegistryView>> permutations, Func<Tuple<RegistryHive, RegistryView>, bool> toRun)
        {
            // ToArray forces the lazy Select to call toRun for every permutation. The returned
            // success flags are discarded.
            permutations.Select(p => toRun(p)).ToArray();
        }

        public void Run()
        {
            // Only the uninstall steps use this set. In legacy mode they clean up the local
            // machine hive, while install steps always target the current user.
            var allHivesAndViews = isLegacyMode ? ChromiumBasedBrowserUtil.GetLocalMachineHiveAndViewPermutations() : ChromiumBasedBrowserUtil.GetCurrentUserHiveAndViewPermutations();
            // MessageHost and MessageHostAndExtension both register the host, and UninstallAll
            // removes it. Any other mode value skips every step below and publishes nothing.
            if (installMode == EdgeChromiumOptions.InstallModes.MessageHost || installMode == EdgeChromiumOptions.InstallModes.MessageHostAndExtension)
            {
                RunForAllPermutations(ChromiumBasedBrowserUtil.GetCurrentUserHiveAndViewPermutations(), p => ChromiumBasedBrowserUtil.CreateOrUpdateMsgHostRegistryEntry(p.Item1, p.Item2, MsgHostKey));
            }
            if (installMode == EdgeChromiumOptions.InstallModes.UninstallAll)
            {
                RunForAllPermutations(allHivesAndViews, p => ChromiumBasedBrowserUtil.DeleteMsgHostRegistryEntry(p.Item1, p.Item2, MsgHostKey));
            }

            if (installMode == EdgeChromiumOptions.InstallModes.MessageHostAndExtension)
            {
                RunForAllPermutations(ChromiumBasedBrowserUtil.GetCurrentUserHiveAndViewPermutations(), p => TryInstallExtension(p.Item1, p.Item2));
            }
            if (installMode == EdgeChromiumOptions.InstallModes.UninstallAll)
            {
                // A legacy uninstall removes each legacy ID; otherwise only the current extension
                // ID is deleted.
                var extensionIds = isLegacyMode ? ChromiumBasedWorker.LegacyChromeExtensionIDs : new[] { ChromiumBasedWorker.ChromeExtensionID };
                foreach (var extensionId in extensionIds)
                {
                    RunForAllPermutations(allHivesAndViews, p => TryDeleteExtension(p.Item1, p.Item2, extensionId));
                }
            }
            // Open the extension page so the user can enable the extension
            if (installMode == EdgeChromiumOptions.InstallModes.MessageHostAndExtension && installAddonWithUiInteraction)
            {
                // Runs after the extension keys are written, and only when UI interaction is
                // allowed.
                Host.Current.OpenBrowser("https://chrome.google.com/webstore/detail/ranorex-automation/" + ChromiumBasedWorker.ChromeExtensionID, "edgechromium");
            }

            // Success is published whenever the mode matches, even if some permutations failed and
            // were only logged.
            if (installMode == EdgeChromiumOptions.InstallModes.MessageHost || installMode == EdgeChromiumOptions.InstallModes.MessageHostAndExtension)
            {
                PublishMessage(new Message(MessageTypes.Success, CoreResources.ChromeInstrumentationSuccessText));
            }

            if (installMode == EdgeChromiumOptions.InstallModes.UninstallAll)
            {
                PublishMessage(new Message(MessageTypes.Success, CoreResources.ChromeInstrumentationUninstallSuccessText));
            }
        }

        #endregion IWorker Member

        /// <summary>
        /// Checks if the extension is installed for the default user profile
        /// </summary>
        /// <returns>True, if the extension can be detected. False otherwise</returns>
        public bool IsExtensionInstalled()
        {
            return IsExtensionInstalled(Browser.EdgeChromiumInstallPath.Value, null);
        }

        /// <summary>
        /// Checks if the extension is installed for a specific user profle
        /// </summary>
        /// <param name="browserPath">The executable path of the browser</param>
        /// <param name="userProfile">The user profile name (null for default user)</param>
        /// <returns>True, if the extension can be detected. False otherwise</returns>
        internal bool IsExtensionInstalled(string browserPath, string userProfile)
        {
            userProfile = userProfile ?? "Default";
            var browserName = Browser.GetBrowserName(browserPath);
            var userDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Browser.GetUserDataRelativePath(browserName));
            // GetUserDataRelativePath returns a format string whose {0} placeholder receives the
            // profile name, so one template serves every profile; a null profile has already
            // become Default.
            var profilePath = string.Format(userDataPath, userProfile);
            var extensionPath = System.IO.Path.Combine(profilePath, "Extensions", ChromiumBasedWorker.ChromeExtensionID);
            // Detection only checks that the extension's folder exists inside the profile;
            // registry entries are not consulted.
            return System.IO.Directory.Exists(extensionPath);
        }

        /// <summary>
        /// This detection is only valid if the path to Edge is found
        /// </summary>
        /// <returns>True, if Edge Chromium was detected. False otherwise</returns>
        internal bool IsInstalled()
        {
            var path = Browser.EdgeChromiumInstallPath.Value;
            // A null install path means the browser was not found. Any non-null path counts as
            // installed, without checking the file.
            return path != null;
        }

        private static bool TryInstallExtension(RegistryHive hive, RegistryView view)
        {
            try
            {
                // Software is opened read-only and the vendor key writable, so the
                // Edge\Extensions\<id> chain can be created as needed.
                var key = RegistryKey.OpenBaseKey(hive, view)
                    .OpenSubKey("Software")
                    .OpenSubKey("Microsoft", true)
                    .CreateSubKey("Edge")
                    .CreateSubKey("Extensions")
                    .CreateSubKey(ChromiumBasedWorker.ChromeExtensionID);
                key.SetValue(ChromiumBasedWorker.UpdateUrlValueName, ChromiumBasedWorker.UpdateUrlValueValue);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, for example a missing key or denied access, is logged and returned
                // as false, so the remaining permutations still run.
                logger.Warn(ex, $"Could not install chromium edge extension for hive={hive} and view {view}.");
                return false;
            }
        }

        private static bool TryDeleteExtension(RegistryHive hive, RegistryView view, string extensionId)
        {
            try
            {
                // Each step opens an existing key. A missing one yields null, the next call then
                // throws, and the catch below handles it. Only Extensions is opened writable, for
                // the delete.
                var key = RegistryKey.OpenBaseKey(hive, view)
                    .OpenSubKey("Software")
                    .OpenSubKey("Microsoft")
                    .OpenSubKey("Edge")
                    .OpenSubKey("Extensions", true);
                // Removes the ID key with all its values and subkeys. If the ID key is absent this
                // throws, and the pair counts as failed.
                key.DeleteSubKeyTree(extensionId);
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn(ex, $"Could not delete chromium edge extension for hive={hive} and view {view}.");
                return false;
            }
        }
    }
}
