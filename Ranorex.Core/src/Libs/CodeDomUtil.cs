using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ranorex.Libs
{
    /// <summary>
    /// Finds the installed .NET Framework versions and the newest CodeDom compiler version
    /// (the "CompilerVersion" provider option, e.g. "v4.0").
    /// </summary>
    internal static class CodeDomUtil
    {
        /// <summary>
        /// The installed .NET Framework folder versions (e.g. "v2.0.50727", "v4.0.30319"), oldest first.
        /// </summary>
        public static IEnumerable<string> GetInstalledDotNetVersions()
        {
            var frameworkDir = GetFrameworkDir();
            if (frameworkDir == null)
                return Enumerable.Empty<string>();

            return Directory.GetDirectories(frameworkDir, "v*")
                .Select(Path.GetFileName)
                .Where(name => File.Exists(Path.Combine(Path.Combine(frameworkDir, name), "mscorlib.dll")))
                .OrderBy(name => ParseVersion(name))
                .ToList();
        }

        /// <summary>
        /// The newest compiler version CodeDom can use ("v4.0", "v3.5" or "v2.0"), or <c>null</c> if no C# compiler is found.
        /// </summary>
        public static string NewestInstalledCompilerVersion
        {
            get
            {
                var frameworkDir = GetFrameworkDir();
                if (frameworkDir == null)
                    return null;

                foreach (var version in GetInstalledDotNetVersions().Reverse())
                {
                    if (!File.Exists(Path.Combine(Path.Combine(frameworkDir, version), "csc.exe")))
                        continue;
                    var v = ParseVersion(version);
                    return "v" + v.Major + "." + v.Minor;
                }
                return null;
            }
        }

        private static string GetFrameworkDir()
        {
            try
            {
                var runtimeDir = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory();
                var dir = Path.GetDirectoryName(runtimeDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                return dir != null && Directory.Exists(dir) ? dir : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static Version ParseVersion(string folderName)
        {
            Version version;
            return Version.TryParse(folderName.TrimStart('v', 'V'), out version) ? version : new Version(0, 0);
        }
    }
}
