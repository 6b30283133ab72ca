/*
 * Reads installed versions from the Ranorex registry keys under Software and Software\WOW6432Node,
 * and merges both lists with duplicates removed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
	using Microsoft.Win32;

namespace Ranorex.Dex.Common.Util
{
	internal static class RanorexVersions8
	{
		internal static IEnumerable<System.Version> GetInstalledRanorexVersions()
		{
			var localMachineSoftwareKey       = Registry.LocalMachine.OpenSubKey("Software");
			var wowRegKey                     = localMachineSoftwareKey?.OpenSubKey("WOW6432Node")?.OpenSubKey("Ranorex");
			var regKey                        = localMachineSoftwareKey?.OpenSubKey("Ranorex");
			// A missing key contributes an empty sequence instead of failing.
			var inst32BitVersions = regKey != null ? GetInstalledRanorexVersions(regKey) : Enumerable.Empty<System.Version>();
			var inst64BitVersions = wowRegKey != null ? GetInstalledRanorexVersions(wowRegKey) : Enumerable.Empty<System.Version>();

			return inst32BitVersions.Union(inst64BitVersions);
		}

		private static IEnumerable<System.Version> GetInstalledRanorexVersions(RegistryKey parent)
		{
			// Only subkeys whose names start with Studio, ignoring case, are used. The path passed
			// on is each subkey's InstallDir value plus bin, e.g. C:\Tools\Ranorex gives
			// C:\Tools\Ranorex\bin.
			return RanorexVersions.GetVersionsFromPaths(parent.GetSubKeyNames()
			                                                  .Where(kn => kn.IndexOf("Studio", System.StringComparison.OrdinalIgnoreCase) == 0)
			                                                  .Select(kn => parent.OpenSubKey(kn))
			                                                  .Select(rk => Path.Combine((string)rk.GetValue("InstallDir"), "bin")));
		}
	}
}
