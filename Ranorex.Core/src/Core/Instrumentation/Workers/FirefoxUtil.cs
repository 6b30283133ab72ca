/*
 * Locates Firefox installations through the machine registry and the current user's profile
 * folders, and registers Firefox's native messaging host under a fixed key per hive. Installations
 * are read from both the 32- and 64-bit registry views and deduplicated by install folder. They
 * are then filtered by major version. Extension target paths come either from each profile folder
 * or from an installation's distribution folder. Install and uninstall of the message host report
 * each hive's outcome as a line of text instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NLog;
using Ranorex.Libs;

namespace Ranorex.Core.Instrumentation.Workers
{
    using Path = System.IO.Path;

    /// <summary>
    /// Finds Firefox installations and profiles, and registers the native messaging host the
    /// Ranorex Firefox extension talks to.
    /// </summary>
    internal static class FirefoxUtil
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>Id of the Ranorex extension (also its file name inside Firefox, plus ".xpi").</summary>
        internal const string ExtensionId = "firefox_extension@com.ranorex";

        /// <summary>File name of the extension package in the Ranorex bin folder.</summary>
        internal const string ExtensionFileName = "Ranorex.Plugin.FirefoxExtension.xpi";

        internal const string MessageHostName = "com.ranorex.firefox_msghost";
        internal const string MessageHostManifestFileName = "Ranorex.Plugin.FirefoxMsgHost.manifest";
        /// <summary>
        /// An installation whose parsed major version is below this is dropped, so 59.0 is left out
        /// and 60.0 is kept.
        /// </summary>
        internal const int MinimumSupportedMajorVersion = 60;

        private const string MozillaFirefoxKey = @"SOFTWARE\Mozilla\Mozilla Firefox";
        /// <summary>
        /// The registration lives at this key below a hive, and its default value holds the full
        /// manifest path.
        /// </summary>
        private const string MessageHostKey = @"SOFTWARE\Mozilla\NativeMessagingHosts\" + MessageHostName;

        /// <summary>A Firefox installation.</summary>
        internal sealed class FirefoxInstallation
        {
            public FirefoxInstallation(string installDirectory, Version version)
            {
                InstallDirectory = installDirectory;
                Version = version;
            }

            public string InstallDirectory { get; }

            public Version Version { get; }

            /// <summary>Folder of extensions distributed with the installation.</summary>
            public string ExtensionDirectory
            {
                // For an install folder C:\Firefox this yields C:\Firefox\distribution\extensions.
                get { return Path.Combine(Path.Combine(InstallDirectory, "distribution"), "extensions"); }
            }

            /// <summary>Where the Ranorex extension is put for this installation.</summary>
            public string ExtensionFileLocation
            {
                get { return Path.Combine(ExtensionDirectory, ExtensionId + ".xpi"); }
            }

            /// <summary>
            /// Creates the folder and any missing parent folders, and does nothing when it already
            /// exists.
            /// </summary>
            public void EnsureDirectoryExists()
            {
                Directory.CreateDirectory(ExtensionDirectory);
            }
        }

        /// <summary>The installations of a supported Firefox version (from the registry, both views).</summary>
        public static IEnumerable<FirefoxInstallation> GetInstalledSupported()
        {
            // A null version, from a registry name that did not parse, passes the filter, so
            // installations of unknown version are kept. The list is materialized so the registry
            // is read once per call.
            return GetInstalled().Where(f => f.Version == null || f.Version.Major >= MinimumSupportedMajorVersion).ToList();
        }

        private static IEnumerable<FirefoxInstallation> GetInstalled()
        {
            // Keyed by install folder, ignoring case, so a folder listed in both views or under
            // several version names is taken once. The first entry found wins, and the 32-bit view
            // is read first.
            var result = new Dictionary<string, FirefoxInstallation>(StringComparer.OrdinalIgnoreCase);
            foreach (var view in new[] { RegistryView.Registry32, RegistryView.Registry64 })
            {
                // A failure while reading one view is logged at debug level and skipped, and the
                // installations found in the other view are kept.
                try
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (var firefoxKey = baseKey.OpenSubKey(MozillaFirefoxKey))
                    {
                        if (firefoxKey == null)
                            continue;
                        foreach (var versionName in firefoxKey.GetSubKeyNames())
                        {
                            // Each subkey is named after a version, and its Main subkey holds the
                            // install folder. A missing Main key gives null, and the null check
                            // below skips it.
                            using (var mainKey = firefoxKey.OpenSubKey(versionName + @"\Main"))
                            {
                                var dir = mainKey?.GetValue("Install Directory") as string;
                                // Entries with no folder, with a folder that no longer exists, or
                                // with a folder already recorded are ignored.
                                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir) || result.ContainsKey(dir))
                                    continue;
                                result[dir] = new FirefoxInstallation(dir, ParseVersion(versionName));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.Debug(ex, "Reading the Firefox installations failed.");
                }
            }
            return result.Values;
        }

        private static Version ParseVersion(string registryName)
        {
            // e.g. "115.0.2 (x64 en-US)"
            var text = registryName.Split(' ').FirstOrDefault();
            Version version;
            // Only the text before the first space is parsed, so "115.0.2 (x64 en-US)" gives
            // 115.0.2. A bare "115" fails Version.TryParse, which needs at least major and minor,
            // and gives null.
            return Version.TryParse(text, out version) ? version : null;
        }

        /// <summary>The profile folders of the current user.</summary>
        public static IEnumerable<string> GetAllProfileDirectories()
        {
            var profilesDir = Path.Combine(Path.Combine(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Mozilla"), "Firefox"), "Profiles");
            // If the profiles folder does not exist, an empty array is returned instead of an
            // exception from GetDirectories.
            return Directory.Exists(profilesDir) ? Directory.GetDirectories(profilesDir) : new string[0];
        }

        /// <summary>Where the Ranorex extension is put in each profile of the current user.</summary>
        public static IEnumerable<string> GetExtensionsFromProfiles()
        {
            // The extensions folder of every profile is created as a side effect. ToList runs that
            // at once rather than when the result is enumerated.
            return GetAllProfileDirectories().Select(d =>
            {
                var extensionsDir = Path.Combine(d, "extensions");
                Directory.CreateDirectory(extensionsDir);
                return Path.Combine(extensionsDir, ExtensionId + ".xpi");
            }).ToList();
        }

        /// <summary>The extension package shipped in the Ranorex bin folder.</summary>
        public static string GetRanorexExtensionSource()
        {
            // If the bin folder is unknown, the file name alone is used, so the existence check
            // below is made relative to the current directory.
            var binDir = RanorexEnvironment.GetRanorexAssemblyDir() ?? string.Empty;
            var source = Path.Combine(binDir, ExtensionFileName);
            if (!File.Exists(source))
                throw new FileNotFoundException("The Ranorex Firefox extension was not found.", source);
            return source;
        }

        /// <summary>Whether the native messaging host is registered for the current user (or the machine).</summary>
        public static bool CheckMsgHostInstalled()
        {
            // The current user key is checked first and the machine key only if that one is
            // missing. A registry error counts as not registered.
            return HasKey(RegistryHive.CurrentUser) || HasKey(RegistryHive.LocalMachine);
        }

        /// <summary>Registers the native messaging host for the current user (and the machine in legacy mode); returns a log text.</summary>
        public static string InstallMsgHost(bool isLegacyMode)
        {
            var binDir = RanorexEnvironment.GetRanorexAssemblyDir();
            // Without a bin folder there is no manifest path to store, so no hive is touched and
            // only this text is returned.
            if (binDir == null)
                return "Firefox message host not registered: Ranorex bin folder unknown.";
            var manifest = Path.Combine(binDir, MessageHostManifestFileName);
            var log = new List<string>();
            // The current user hive is handled first, and in legacy mode the machine hive follows.
            // A failure there, such as missing rights, is recorded without undoing the current
            // user entry.
            foreach (var hive in isLegacyMode ? new[] { RegistryHive.CurrentUser, RegistryHive.LocalMachine } : new[] { RegistryHive.CurrentUser })
            {
                try
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                    using (var key = baseKey.CreateSubKey(MessageHostKey))
                    {
                        // An empty value name writes the key's default value, which is where the
                        // manifest path is kept.
                        key.SetValue(string.Empty, manifest);
                    }
                    log.Add("Firefox message host registered in " + hive + ".");
                }
                catch (Exception ex)
                {
                    log.Add("Firefox message host registration in " + hive + " failed: " + ex.Message);
                }
            }
            return string.Join(Environment.NewLine, log);
        }

        /// <summary>Removes the native messaging host registration; returns a log text.</summary>
        public static string UninstallMsgHost(bool isLegacyMode)
        {
            var log = new List<string>();
            foreach (var hive in isLegacyMode ? new[] { RegistryHive.CurrentUser, RegistryHive.LocalMachine } : new[] { RegistryHive.CurrentUser })
            {
                try
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                    {
                        // Passing false means a key that is already absent is not an error, so
                        // uninstalling twice still logs success.
                        baseKey.DeleteSubKeyTree(MessageHostKey, false);
                    }
                    log.Add("Firefox message host removed from " + hive + ".");
                }
                catch (Exception ex)
                {
                    log.Add("Removing the Firefox message host from " + hive + " failed: " + ex.Message);
                }
            }
            return string.Join(Environment.NewLine, log);
        }

        private static bool HasKey(RegistryHive hive)
        {
            try
            {
                // Uses the default view of the running process, unlike the search for
                // installations, which reads both views.
                using (var baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                using (var key = baseKey.OpenSubKey(MessageHostKey))
                {
                    return key != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
