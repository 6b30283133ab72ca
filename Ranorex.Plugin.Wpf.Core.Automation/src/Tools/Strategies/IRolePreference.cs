namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// Says how strongly a role is preferred when several elements of a group claim one.
	/// </summary>
	internal interface IRolePreference
	{
		Preference GetPreference(RanorexRole role);
	}
}
