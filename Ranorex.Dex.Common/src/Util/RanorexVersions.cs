using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ranorex.Dex.Common.Util
{
	using Ranorex.Common.Types;

	/// <summary>
	/// Installed runtime versions, as found by the registry and environment readers of each major version.
	/// </summary>
	internal static class RanorexVersions
	{
		private const string CoreAssembly = "Ranorex.Core.dll";

		internal static IEnumerable<System.Version> GetInstalledRanorexVersions()
		{
			return RanorexVersions7.GetInstalledRanorexVersions()
			                       .Union(RanorexVersions8.GetInstalledRanorexVersions())
			                       .Union(RanorexVersions9.GetInstalledRanorexVersions())
			                       .ToList();
		}

		internal static IEnumerable<System.Version> GetVersionsFromPaths(IEnumerable<string> binDirs)
		{
			return binDirs.Select(d => TryGetInstalledVersionFromBinDir(AbsoluteDirPath.FromString(d)))
			              .Where(v => v.HasValue)
			              .Select(v => v.Value)
			              .ToList();
		}

		/// <summary>
		/// The version of the core assembly in the given bin directory; None when there is none.
		/// </summary>
		internal static Opt<System.Version> TryGetInstalledVersionFromBinDir(AbsoluteDirPath binDir)
		{
			var core = Path.Combine(binDir.Value, CoreAssembly);
			if (!File.Exists(core))
			{
				return Opt<System.Version>.None;
			}

			return Opt.From(AssemblyName.GetAssemblyName(core).Version);
		}
	}
}
