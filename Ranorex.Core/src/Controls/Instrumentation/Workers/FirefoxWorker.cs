/*
 * Installs or removes the Firefox browser add-on. Install registers the native message host and
 * copies the extension file into installation directories and user profiles; uninstall unregisters
 * the host and deletes those copies. ActivateAddonNew chooses between install and uninstall,
 * FirefoxDirectory overrides the installation targets, and legacy mode adds the installation
 * directories to the work. Failures are logged, published as an error message and returned from
 * RunInternal; Run discards that result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using NLog;

using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Instrumentation.Workers;
using Ranorex.Core.Messaging;

using Ranorex.Common.Types;

namespace Ranorex.Controls.Instrumentation.Workers
{
    internal class FirefoxWorker : MessagePublisher, IWorker
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged = delegate
        {
        };

        private readonly FireFoxOptions options;

        public FirefoxWorker(FireFoxOptions options)
        {
            this.options = options;
        }

        #region IWorker Member

        public int Progress
        {
            get { return 100; }
        }

        public static bool IsAnySupportedFirefoxInstalled()
        {
            return FirefoxUtil.GetInstalledSupported().Any();
        }

        public static bool IsExtensionInstalled()
        {
            // Looks for the extension file in every supported installation. If none has it, a
            // registered message host alone counts as installed.
            var isInstalled = GetTargets(null).Any(x => System.IO.File.Exists(x));
            if (!isInstalled)
            {
                isInstalled = FirefoxUtil.CheckMsgHostInstalled();
            }

            return isInstalled;
        }

        public void Run()
        {
            RunInternal();
        }

        /// <summary>
        /// Returns Ok after publishing the success text. Any exception ends as a published error
        /// message plus an Err carrying the same text, so callers never see the exception itself.
        /// </summary>
        internal Res<Unit, string> RunInternal()
        {
            var activate = options.ActivateAddonNew;
            var customTargetPath = options.FirefoxDirectory;
            var isLegacyMode = options.IsLegacyMode;

            try
            {
                if (activate)
                {
                    InstallExtension(customTargetPath, isLegacyMode);
                    PublishMessage(new Message(MessageTypes.Success, CoreResources.FirefoxInstrumentationSuccessText));
                }
                else
                {
                    UninstallExtension(customTargetPath, isLegacyMode);
                    PublishMessage(new Message(MessageTypes.Success, CoreResources.FirefoxInstrumentationUninstallSuccessText));
                }

                return Res<string>.Ok(Unit.Value);
            }
            catch (Exception ex)
            {
                logger.Error(ex);

                var errorMsg = ex.Message;
                PublishMessage(new Message(MessageTypes.Error, errorMsg));
                return Res.Err(errorMsg);
            }
        }

        #endregion IWorker Member

        private static void InstallExtension(string customTargetPath, bool isLegacyMode)
        {
            // The message host is set up first; its result only goes to the debug log.
            logger.Debug(FirefoxUtil.InstallMsgHost(isLegacyMode));
            var source = FirefoxUtil.GetRanorexExtensionSource();
            // Installation directories are used only in legacy mode and when IsRanorexRuntime is
            // false. Failures there are logged and ignored, so profile installation still runs.
            if (!Ranorex.Libs.RanorexEnvironment.IsRanorexRuntime && isLegacyMode)
            {
                try
                {
                    logger.Debug("Copying extension to browser directory");
                    // Creates missing directories first, because File.Copy does not create the
                    // target folder.
                    FirefoxUtil.GetInstalledSupported().ToList().ForEach(
                        f => f.EnsureDirectoryExists());
                    CopyToAll(source, GetTargets(customTargetPath));
                }
                catch (Exception e)
                {
                    logger.Debug(e);
                }
            }
            try
            {
                logger.Debug("Copying extension to profile directories");
                // Profile failures are logged and rethrown, so RunInternal reports them as the
                // run's error.
                CopyToAll(source, FirefoxUtil.GetExtensionsFromProfiles());
                logger.Debug("Write settings to profile directories");
                FirefoxUtil.GetAllProfileDirectories().ToList().ForEach(
                    d => FirefoxRegistration.ElevateExtensionSecurity(d, source));
            }
            catch (Exception e)
            {
                logger.Debug(e);
                throw;
            }
        }

        private static void UninstallExtension(string customTargetPath, bool isLegacyMode)
        {
            logger.Debug(FirefoxUtil.UninstallMsgHost(isLegacyMode));
            // Installation directories are cleaned only in legacy mode, mirroring where the
            // install copied.
            if (isLegacyMode)
            {
                DeleteAll(GetTargets(customTargetPath));
            }
            // Profiles are cleaned only when there is no custom path. A custom path with legacy
            // mode off therefore removes just the message host.
            if (customTargetPath == null)
            {
                DeleteAll(FirefoxUtil.GetExtensionsFromProfiles());
            }
        }

        /// <summary>
        /// Returns either the custom target path or the extension file locations of all supported Firefox installations on this machine.
        /// </summary>
        /// <param name="customTargetPath">The custom target path</param>
        /// <returns>The extension file paths</returns>
        private static IEnumerable<string> GetTargets(string customTargetPath)
        {
            // A custom path is returned as the only target, without checking that it exists.
            if (customTargetPath != null)
            {
                return new List<string>() { customTargetPath };
            }

            return FirefoxUtil.GetInstalledSupported().Select(
                f => f.ExtensionFileLocation);
        }

        private static void CopyToAll(string source, IEnumerable<string> targets)
        {
            foreach (var target in targets)
            {
                // Overwrites existing files. The first failing copy throws and leaves the later
                // targets untouched.
                System.IO.File.Copy(source, target, true);
            }
        }

        private static void DeleteAll(IEnumerable<string> targets)
        {
            foreach (var target in targets)
            {
                // Missing targets are skipped, so uninstalling twice does not fail.
                if (System.IO.File.Exists(target))
                {
                    System.IO.File.Delete(target);
                }
            }
        }
    }
}
