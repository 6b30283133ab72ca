/*
 * Checks an agent's version against this assembly's version by comparing major numbers only.
 */
using System.Reflection;
using Ranorex.Common.Types;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Common.Util
{
	public class Versioning
	{
		public static Opt<VersionIncompatibleException> GetIncompatibleVersionException(System.Version agentVersion)
		{
			// A higher agent major gives the lower-version message and a lower agent major gives
			// the higher-version message, each with this assembly's major filled in. For example,
			// agent 9.1 against 8.4 yields the first message, formatted with 8, while 8.9 against
			// 8.0 yields none.
			if (agentVersion.Major > AssemblyVersion.Major)
			{
				return Opt.From(new VersionIncompatibleException(string.Format(ClientApiExc.IncompatibleLowerVersionExc1A,
				                                                               AssemblyVersion.Major)));
			}

			if (agentVersion.Major < AssemblyVersion.Major)
			{
				return Opt.From(new VersionIncompatibleException(string.Format(ClientApiExc.IncompatibleHigherVersionExc1A,
				                                                               AssemblyVersion.Major)));
			}

			return Opt<VersionIncompatibleException>.None;
		}

		internal static void OverrideVersionForTesting(System.Version version)
		{
			AssemblyVersion = version;
		}

		private static System.Version AssemblyVersion = Assembly.GetAssembly(typeof(Versioning)).GetName().Version;
	}
}
