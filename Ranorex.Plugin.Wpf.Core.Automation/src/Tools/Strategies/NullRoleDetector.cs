/*
 * Reports every element as Unknown with passthrough selection and keeps each element as its own
 * leader; paired with NullPreference, all roles rank equally.
 */
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Roles;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	internal sealed class NullRoleDetector : IRoleDetector
	{
		public static readonly IRoleDetector Instance = new NullRoleDetector();

		public IRolePreference Preference { get { return NullPreference.Instance; } }

		public DetectedRole GetRole(DependencyObject value)
		{
			return new DetectedRole(RanorexRole.Unknown, WpfRoleSelection.Passthrough);
		}

		public DependencyObject GetRoleLeader(DependencyObject value)
		{
			return value;
		}
	}
}
