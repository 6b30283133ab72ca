/*
 * Helpers that reduce a Version to major.minor and parse version strings.
 */
using System;
using System.Linq;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal static class VersionExtensions
    {
        public static Version MakeTwoDigits(this Version other)
        {
            return new Version(other.Major, other.Minor);
        }

        public static Version ConvertToVersion(this string s)
        {
            // A string with no dot is a bare major number, so "7" becomes 7.0. Non-numeric text
            // makes int.Parse throw.
            if (s.Count(x => x == '.') == 0)
                return new Version(int.Parse(s), 0);
            return new Version(s);
        }
    }
}
