/*
 * Finds an MSBuild 16.x executable by running the vswhere.exe found in the Ranorex bin folder and
 * taking a path from its output. The result is cached lazily, so the lookup runs once per process.
 * Null means vswhere timed out, printed nothing usable, or reported a file that is not on disk.
 */
using NLog;
using Ranorex.Libs;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ICSharpCode.SharpDevelop
{
    public static class MsBuild16Detection
    {
        /// <summary>
        /// Lazy's default thread-safe mode runs the detection on the first Value read; later reads
        /// return that same path or null.
        /// </summary>
        public static Lazy<string> CachedMsBuild16InstallPath { get; } = new Lazy<string>(TryGetMSBuild16InstallPath);

        /// <summary>
        /// The range includes every 16.x version and excludes 17.0.
        /// </summary>
        private static string TryGetMSBuild16InstallPath() => TryGetMsBuildInstallPath("[16.0, 17.0)");

        private static string TryGetMsBuildInstallPath(string versionRange)
        {
            var vsInstallFullPath = GetVsWhereInstallFullPath();
            // With -find, vswhere prints each matching MSBuild.exe path on its own line.
            var msBuildFoundPath = TryGetPathFromVsWhere(vsInstallFullPath, $"-version \"{versionRange}\" -products * -requires Microsoft.Component.MSBuild -find MSBuild\\**\\Bin\\MSBuild.exe");
            if (string.IsNullOrWhiteSpace(msBuildFoundPath))
            {
                return null;
            }

            if (!File.Exists(msBuildFoundPath))
            {
                logger.Warn($"VSWhere detected MSBuild at location '{msBuildFoundPath}' but file does not exist on disk.");
                return null;
            }

            return msBuildFoundPath;
        }

        private static string TryGetPathFromVsWhere(string vswhereFullPath, string arguments)
        {
            var vswhereProcess = new Process();
            vswhereProcess.StartInfo.FileName = vswhereFullPath;
            vswhereProcess.StartInfo.Arguments = arguments;
            vswhereProcess.StartInfo.UseShellExecute = false;
            vswhereProcess.StartInfo.CreateNoWindow = true;
            vswhereProcess.StartInfo.RedirectStandardOutput = true;

            vswhereProcess.Start();
            // Output is read only after vswhere exits within five seconds; otherwise no path is
            // returned.
            var processExited = vswhereProcess.WaitForExit(5000);
            if (!processExited)
            {
                return null;
            }

            var invalidChars = Path.GetInvalidPathChars();
            var result = vswhereProcess.StandardOutput.ReadToEnd();
            // When several installs match, the last non-empty line is the one used.
            var line = result.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
            if (line == null)
            {
                return null;
            }

            if (line.IndexOfAny(invalidChars) >= 0) //these are just some basic sanity checks
            {
                return null;
            }

            return line;
        }

        private static string GetVsWhereInstallFullPath() => Path.Combine(RanorexEnvironment.GetRanorexBinPath(), "vswhere.exe");

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
    }
}
