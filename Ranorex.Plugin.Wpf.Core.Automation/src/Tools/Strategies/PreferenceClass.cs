namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// The class of a <see cref="Preference"/>, in ascending rank.
	/// </summary>
	internal enum PreferenceClass
	{
		PreferIgnore,
		Ambiguous,
		PreferSolitude
	}
}
