/*
 * Launches the Spy executable, looking first next to the entry assembly and then in the Ranorex
 * bin directory, and returns true once a start was attempted, false when neither location has the
 * file.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Ranorex.Libs;

namespace Ranorex.Core.Utils.Domain
{
    using Path = System.IO.Path;
    internal static class StandaloneApplications
    {
        public static bool TryStartSpy(string spyArg)
        {
            // The entry assembly can be null, for example when managed code is hosted from
            // unmanaged code; then only the bin path is tried.
            var entry = Assembly.GetEntryAssembly();
            if (entry != null && StartIfFileExists(Path.Combine(Path.GetDirectoryName(entry.Location), AppNames.SpyExe), spyArg))
                return true;

            if (RanorexEnvironment.TryGetRanorexBinPath(out var ranorexPath) && StartIfFileExists(Path.Combine(ranorexPath, AppNames.SpyExe), spyArg))
                return true;

            return false;
        }

        private static bool StartIfFileExists(string exe, string arg)
        {
            if (File.Exists(exe))
            {
                // Only existence is checked first, so errors from Process.Start reach the caller.
                Process.Start(exe, arg);
                return true;
            }

            return false;
        }
    }
}
