/*
 * Returns a .NET Framework version as text and never throws. It tries the Version value under the
 * NDP v4 Full key in the 32-bit view of HKLM, then the last version CodeDomUtil lists, then a
 * fixed message.
 */
using System;
using System.Linq;

using Microsoft.Win32;

using Ranorex.Libs;

namespace Ranorex.Core.Telemetry
{
    internal static class DotNetEnvironment
    {
        public static string HighestInstalledDotNetVersion()
        {
            try
            {
                return Get45or451FromRegistry() ??
                       CodeDomUtil.GetInstalledDotNetVersions().LastOrDefault() ??
                       "Could not detect version";
            }
            catch
            {
                return "Failed to detect version";
            }
        }

        private static string Get45or451FromRegistry()
        {
            try
            {
                using (var ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
                {
                    // A missing key or value throws here and is caught, returning null so the next
                    // source is tried.
                    return ndpKey.GetValue("Version").ToString();
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
