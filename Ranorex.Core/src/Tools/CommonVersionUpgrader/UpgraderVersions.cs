/*
 * Supplies the version numbers used by the upgrader and formats the current one as major.minor.
 */
using Ranorex.Libs;
using System;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal static class UpgraderVersions
    {
        public static readonly Version Latest = RanorexEnvironment.RanorexVersion;
        public static readonly Version RanorexVersion2 = new Version(2, 0);
        public static readonly Version RanorexVersion3 = new Version(3, 0);
        public static readonly Version RanorexVersion6 = new Version(6, 0);

        /// <summary>
        /// When set, this replaces Latest in the version string, so another version can be written
        /// without changing RanorexEnvironment.
        /// </summary>
        internal static Func<Version> specificVersionFunct = null;

        public static string GetRanorexVersionString()
        {
            // Two fields keep only major and minor; a version of 1.2.3 becomes "1.2".
            return GetRanorexVersionString(2);
        }

        private static string GetRanorexVersionString(int fieldCount)
        {
            return (specificVersionFunct != null ? specificVersionFunct() : Latest).ToString(fieldCount);
        }
    }
}
