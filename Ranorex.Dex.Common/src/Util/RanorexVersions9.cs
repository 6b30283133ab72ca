/*
 * Collects installed versions from bin and runtime path environment variables, skipping any
 * variable that is unset.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;

namespace Ranorex.Dex.Common.Util
{
	internal static class RanorexVersions9
	{
		/// <summary>
		/// Builds six names in a fixed order: RANOREX_BIN_PATH, RANOREX_HELL_BIN_PATH,
		/// RANOREX_BETA_BIN_PATH, then RANOREX_RUNTIME_PATH, RANOREX_HELL_RUNTIME_PATH and
		/// RANOREX_BETA_RUNTIME_PATH.
		/// </summary>
		static RanorexVersions9()
		{
			EnvironmentVariables = new List<string>();
			var nonStandardVars = new List<string>
			                          {
				                          "HELL",
				                          "BETA"
			                          };

			EnvironmentVariables.Add(StandardBinPathEnvVar);
			EnvironmentVariables.AddRange(nonStandardVars.Select(v => string.Format(NonStandardBinPathEnvVarTemplate, v)));

			EnvironmentVariables.Add(StandardRuntimePathEnvVar);
			EnvironmentVariables.AddRange(nonStandardVars.Select(v => string.Format(NonStandardRuntimePathEnvVarTemplate, v)));
		}

		internal static IEnumerable<System.Version> GetInstalledRanorexVersions()
		{
			return GetInstalledRanorexVersions(EnvironmentVariables);
		}

		private static IEnumerable<System.Version> GetInstalledRanorexVersions(IEnumerable<string> vars)
		{
			// Values are read on each call rather than cached, so later changes to the process
			// environment are seen.
			return RanorexVersions.GetVersionsFromPaths(vars.Select(v => System.Environment.GetEnvironmentVariable(v))
			                                                .Where(v => v != null));
		}

		private const string StandardBinPathEnvVar              = "RANOREX_BIN_PATH";
		private const string NonStandardBinPathEnvVarTemplate   = "RANOREX_{0}_BIN_PATH";
		private const string StandardRuntimePathEnvVar          = "RANOREX_RUNTIME_PATH";
		private const string NonStandardRuntimePathEnvVarTemplate = "RANOREX_{0}_RUNTIME_PATH";
		/// <summary>
		/// Filled once by the static constructor and only read afterwards.
		/// </summary>
		private static readonly IList<string> EnvironmentVariables;
	}
}
