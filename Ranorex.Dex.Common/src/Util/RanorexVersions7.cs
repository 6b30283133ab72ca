/*
 * Finds installed versions through the registry's .NET AssemblyFolders key. Each subkey whose name
 * starts with Ranorex holds a bin directory as its default value, which becomes a version when it
 * can be read. The key under Software\Microsoft is tried first, and the Wow6432Node copy is used
 * only when the first yields no matching subkeys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ranorex.Dex.Common.Util
{
	using Microsoft.Win32;

	using Ranorex.Common.Extensions;
	using Ranorex.Common.Types;

	internal class RanorexVersions7
	{
		internal static List<System.Version> GetInstalledRanorexVersions()
		{
			try
			{
				var entries = GetRanorexEntries();
				var versions = new List<System.Version>();

				// Keys whose path cannot be read or gives no version are skipped instead of
				// failing the call.
				entries.ForEach(k => KeyToVersion(k).Map(v =>
				                                         {
					                                         versions.Add(v);
					                                         return Unit.Value;
				                                         }));

				return versions;
			}
			catch (Exception ex)
			{
				// Any failure not caught below reaches the caller as an IOException that wraps the
				// original.
				throw new IOException("Failed to read Ranorex versions from system.", ex);
			}
		}

		private static Opt<System.Version> KeyToVersion(RegistryKey key)
		{
			try
			{
				return RanorexVersions.TryGetInstalledVersionFromBinDir(((string)key.GetValue("")).ToAbsoluteDirPath());
			}
			catch
			{
				return Opt<System.Version>.None;
			}
		}

		private static List<RegistryKey> GetRanorexEntries()
		{
			var entries = GetRanorexEntries(GetRegKey32());

			if (entries.Count > 0)
			{
				return entries;
			}

			return GetRanorexEntries(GetRegKey64());
		}

		private static List<RegistryKey> GetRanorexEntries(RegistryKey regKey)
		{
			if (regKey == null)
			{
				return new List<RegistryKey>();
			}

			return regKey.GetSubKeyNames().ToList().Where(k => k.StartsWith("Ranorex"))
			             .Select(name => regKey.OpenSubKey(name)).ToList();
		}

		private static RegistryKey GetRegKey32()
		{
			RegistryKey regKey = null;

			try
			{
				// If any key in the chain is missing, OpenSubKey returns null and the next call
				// throws; the catch turns that into a null result.
				regKey = Registry.LocalMachine.OpenSubKey("Software")
				                 .OpenSubKey("Microsoft")
				                 .OpenSubKey(".NETFramework")
				                 .OpenSubKey("AssemblyFolders");
			}
			catch
			{
				;
			}

			return regKey;
		}

		private static RegistryKey GetRegKey64()
		{
			RegistryKey regKey = null;

			try
			{
				regKey = Registry.LocalMachine.OpenSubKey("Software")
				                 .OpenSubKey("Wow6432Node")
				                 .OpenSubKey("Microsoft");

				if(regKey != null)
				{
					regKey = regKey.OpenSubKey(".NETFramework")
					               .OpenSubKey("AssemblyFolders");
				}

				regKey.GetValueNames();
			}
			catch
			{
				;
			}

			return regKey;
		}
	}
}
