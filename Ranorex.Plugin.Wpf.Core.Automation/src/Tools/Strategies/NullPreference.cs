/*
 * Rates every role the same, as Ambiguous with priority zero, so no role wins.
 */
namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	internal sealed class NullPreference : IRolePreference
	{
		public static readonly IRolePreference Instance = new NullPreference();

		public Preference GetPreference(RanorexRole role)
		{
			return new Preference(PreferenceClass.Ambiguous, 0);
		}
	}
}
