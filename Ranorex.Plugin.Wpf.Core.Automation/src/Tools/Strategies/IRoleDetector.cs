using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// Detects the role of a dependency object and the object that leads its role group.
	/// </summary>
	internal interface IRoleDetector
	{
		IRolePreference Preference { get; }

		DetectedRole GetRole(DependencyObject value);

		DependencyObject GetRoleLeader(DependencyObject value);
	}
}
