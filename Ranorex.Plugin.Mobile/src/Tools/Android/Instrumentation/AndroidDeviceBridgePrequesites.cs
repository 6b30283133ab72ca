/*
 * Locates the Java runtime through the plug-in's JRE setting and checks it by running "java
 * -version". CheckJreInstallation validates the setting and, when allowed, shows a path dialog and
 * validates the setting once more before giving up with an exception. ValidateJreInstallation
 * checks any base folder and reports through JreCheckInfo whether java exists and whether its
 * version is accepted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using NLog;
using Ranorex.Plugin.Mobile.Controls;
using Ranorex.Plugin.Mobile.JalvaLor;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    /// <summary>
    /// The Java runtime that the Android tools (apktool, the signer) run on: its path (the plug-in's JRE setting) and
    /// its check (java there, version 1.8 or later).
    /// </summary>
    public static class AndroidDeviceBridgePrequesites
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Captures the major version and an optional minor: "1.8.0_202" gives 1 and 8, "11.0.2"
        /// gives 11 and 0, "17" gives 17 with no minor.
        /// </summary>
        private static readonly Regex versionRegex = new Regex("version \"(\\d+)(?:\\.(\\d+))?");
        private static readonly TimeSpan VersionCheckTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// JavaExists can be true while IsValid is false, when java is found but its version is
        /// rejected or cannot be read.
        /// </summary>
        public struct JreCheckInfo
        {
            public bool JavaExists;
            public bool IsValid;
        }

        /// <summary>
        /// Reads and writes the shared plug-in setting; after the dialog, CheckJreInstallation
        /// validates this setting again, not any value taken from the dialog.
        /// </summary>
        public static string JavaBasePath
        {
            get { return MobilePluginConfig.Android.JrePath; }
            set { MobilePluginConfig.Android.JrePath = value; }
        }

        public static string JavaExePath
        {
            // Null when no base path is set.
            get { return string.IsNullOrEmpty(JavaBasePath) ? null : JavaExeIn(JavaBasePath); }
        }

        /// <summary>
        /// Checks the JRE of the setting; without a valid one asks for its path (askForPath) or fails.
        /// </summary>
        public static void CheckJreInstallation(bool askForPath)
        {
            JreCheckInfo info;
            if (ValidateJreInstallation(JavaBasePath, out info))
                return;
            if (askForPath)
            {
                using (var dialog = new JrePathDialog())
                {
                    // A cancelled dialog or a path that still fails both fall through to the
                    // exception.
                    if (dialog.ShowDialog() == DialogResult.OK && ValidateJreInstallation(JavaBasePath, out info))
                        return;
                }
            }
            throw new InvalidOperationException(MobileResources.AndroidOSJreError);
        }

        public static bool ValidateJreInstallation(string javaBasePath, out JreCheckInfo info)
        {
            // Both flags start false, so an empty path reports neither JavaExists nor IsValid.
            info = new JreCheckInfo();
            if (string.IsNullOrEmpty(javaBasePath))
                return false;
            var javaExe = JavaExeIn(javaBasePath);
            info.JavaExists = File.Exists(javaExe);
            // The version is only checked once the executable exists.
            info.IsValid = info.JavaExists && IsSupportedVersion(javaExe);
            return info.IsValid;
        }

        private static string JavaExeIn(string javaBasePath)
        {
            // Gives bin\java.exe on Windows and bin/java on Unix.
            return Path.Combine(javaBasePath, "bin", Environment.OSVersion.Platform == PlatformID.Unix ? "java" : "java.exe");
        }

        /// <summary>
        /// "java -version" prints e.g. 'version "1.8.0_202"' or 'version "11.0.2"' on stderr.
        /// </summary>
        private static bool IsSupportedVersion(string javaExe)
        {
            try
            {
                var start = new ProcessStartInfo(javaExe, "-version")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true
                };
                using (var process = Process.Start(start))
                {
                    // java -version writes to stderr; stdout is appended so a version line there
                    // is matched too.
                    var output = process.StandardError.ReadToEnd() + process.StandardOutput.ReadToEnd();
                    process.WaitForExit((int)VersionCheckTimeout.TotalMilliseconds);
                    var match = versionRegex.Match(output);
                    if (!match.Success)
                        return false;
                    int major = int.Parse(match.Groups[1].Value);
                    int minor = match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0;
                    // 1.7 fails (1 and 7), 1.8 passes, "9" passes through major above 1, and a
                    // bare "1" fails with minor 0.
                    return major > 1 || minor >= 8;
                }
            }
            catch (Exception ex)
            {
                // Any failure to start java or read its output counts as unsupported.
                logger.Debug(ex, "Java version check failed: " + javaExe);
                return false;
            }
        }
    }
}
