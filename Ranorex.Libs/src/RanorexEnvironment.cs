/*
 * Answers questions about the running product from this assembly's name: its version, its public
 * key token and flags derived from comparing that token to known constants. It also finds install
 * folders. The bin path comes from an environment variable whose name is built from the major
 * version, with the assembly folder as the fallback. The runtime path is the Runtime subfolder of
 * that bin path.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ranorex.Libs
{
    /// <summary>
    /// Version, install folders and process facts of the running product.
    /// </summary>
    public static class RanorexEnvironment
    {
        /// <summary>
        /// Each value is the number of fields passed to Version.ToString(int), so Full = 4 prints
        /// all four fields.
        /// </summary>
        public enum VersionFormat
        {
            Major = 1,
            MajorMinor = 2,
            MajorMinorBuild = 3,
            Full = 4
        }

        /// <summary>
        /// Same lowercase hex form that RanorexTokenString produces, so plain string equality can
        /// compare them.
        /// </summary>
        public const string StaticRanorexTokenString = "b798506b574ebc9a";
        public const string StaticRanorexSelfTestTokenString = "e276b5e04050c7ae";
        public const string StaticRanorexBetaTokenString = "f8683019e5bd9650";

        private const string RuntimeDirName = "Runtime";

        /// <summary>
        /// Read once when the type initializes; the version and key token both come from it.
        /// </summary>
        private static readonly AssemblyName ThisAssemblyName = typeof(RanorexEnvironment).Assembly.GetName();

        /// <summary>Set by the product's own programs at start.</summary>
        public static bool IsRanorexApplication { get; set; }

        public static Version RanorexVersion
        {
            get { return ThisAssemblyName.Version; }
        }

        /// <summary>Public key token of the running assemblies as lowercase hex, "null" when unsigned.</summary>
        public static string RanorexTokenString
        {
            get
            {
                var token = ThisAssemblyName.GetPublicKeyToken();
                return token == null || token.Length == 0
                    ? "null"
                    : string.Concat(token.Select(b => b.ToString("x2")));
            }
        }

        public static bool IsBeta
        {
            get { return RanorexTokenString == StaticRanorexBetaTokenString; }
        }

        public static bool IsSelfTest
        {
            get { return RanorexTokenString == StaticRanorexSelfTestTokenString; }
        }

        public static bool IsDesignTime
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        /// <summary>The assemblies run from a deployed runtime folder instead of an installation.</summary>
        public static bool IsRanorexRuntime
        {
            get
            {
                var dir = GetRanorexAssemblyDir();
                // TrimEnd keeps a trailing separator from making GetFileName return an empty
                // string; "C:\X\runtime\" matches, since the comparison ignores case.
                return dir != null && string.Equals(Path.GetFileName(dir.TrimEnd(Path.DirectorySeparatorChar)), RuntimeDirName, StringComparison.OrdinalIgnoreCase);
            }
        }

        public static string FormatVersionName(string prefix, int fieldCount)
        {
            return prefix + RanorexVersion.ToString(fieldCount);
        }

        public static string FormatVersionName(string prefix, VersionFormat format)
        {
            return FormatVersionName(prefix, (int)format);
        }

        public static string GetRanorexVersionString()
        {
            return RanorexVersion.ToString();
        }

        public static string GetRanorexVersionString(int fieldCount)
        {
            return RanorexVersion.ToString(fieldCount);
        }

        /// <summary>Name of the environment variable (and MSBuild property) holding the install bin folder.</summary>
        public static string GetEnvironmentVariableName()
        {
            // For major version 9 this gives "RANOREX9PATH".
            return FormatVersionName("RANOREX", VersionFormat.Major) + "PATH";
        }

        /// <summary>Folder of the loaded product assemblies.</summary>
        public static string GetRanorexAssemblyDir()
        {
            var location = typeof(RanorexEnvironment).Assembly.Location;
            // Location is empty for an assembly loaded from bytes, and then null is returned.
            return string.IsNullOrEmpty(location) ? null : Path.GetDirectoryName(location);
        }

        public static bool TryGetRanorexBinPath(out string binPath)
        {
            binPath = Environment.GetEnvironmentVariable(GetEnvironmentVariableName());
            // An unset or empty variable, or one naming a folder that does not exist, falls back
            // to the assembly folder.
            if (string.IsNullOrEmpty(binPath) || !Directory.Exists(binPath))
            {
                binPath = GetRanorexAssemblyDir();
            }
            // The out value can be non-null even when false is returned, if the fallback folder
            // does not exist.
            return !string.IsNullOrEmpty(binPath) && Directory.Exists(binPath);
        }

        public static string GetRanorexBinPath()
        {
            string binPath;
            // The success flag is ignored, so the result can be null or a folder that does not
            // exist.
            TryGetRanorexBinPath(out binPath);
            return binPath;
        }

        public static bool TryGetRanorexRuntimePath(out string runtimePath)
        {
            runtimePath = null;
            string binPath;
            if (!TryGetRanorexBinPath(out binPath))
            {
                return false;
            }

            // runtimePath stays null unless this folder exists below a valid bin path.
            var candidate = Path.Combine(binPath, RuntimeDirName);
            if (!Directory.Exists(candidate))
            {
                return false;
            }

            runtimePath = candidate;
            return true;
        }

        /// <summary>The product's own programs are named Ranorex*.</summary>
        public static bool IsToolProcessName(string processName)
        {
            // Null or empty names give false; the prefix check ignores case, so "ranorexstudio"
            // matches.
            return !string.IsNullOrEmpty(processName) && processName.StartsWith("Ranorex", StringComparison.OrdinalIgnoreCase);
        }
    }
}
