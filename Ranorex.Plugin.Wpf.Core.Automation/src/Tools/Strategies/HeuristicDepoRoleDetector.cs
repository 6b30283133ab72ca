/*
 * Reports the guesser's role for a single WPF element as a passthrough detection and treats every
 * element as its own role leader, ranking roles with RoleEvaluator.
 */
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Roles;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	internal sealed class HeuristicDepoRoleDetector : IRoleDetector
	{
		private readonly RoleTypeGuesser guesser;

		public HeuristicDepoRoleDetector(RoleTypeGuesser rtg)
		{
			guesser = rtg;
		}

		public IRolePreference Preference { get { return RoleEvaluator.Instance; } }

		public DetectedRole GetRole(DependencyObject value)
		{
			return DetectedRole.Passthrough(guesser.GetRole(value));
		}

		public DependencyObject GetRoleLeader(DependencyObject value)
		{
			return value;
		}
	}
}
