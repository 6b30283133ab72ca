using System.Windows;
using Ranorex.Plugin.Wpf.Core.Roles;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// Defines a strategy for detecting a DepoGroup's role as well as the group's
	/// leader.
	/// </summary>
	internal sealed class HeuristicDogRoleDetector : IRoleDetector
	{
		private readonly RoleTypeGuesser guesser;

		/// <summary>
		/// Initializes a new instance of HeuristicDogRoleDetector.
		/// </summary>
		/// <param name="rtg">A RoleTypeGuesser that will be used to assess roles.</param>
		public HeuristicDogRoleDetector(RoleTypeGuesser rtg)
		{
			guesser = rtg;
		}

		/// <summary>
		/// Gets an IRolePreference instance that will evaluate
		/// priorities of Ranorex and Foreign roles.
		/// </summary>
		public IRolePreference Preference { get { return RoleEvaluator.Instance; } }

		/// <summary>
		/// Detects the role of a group consisting of non-leading DepoElements
		/// only, the leader of said group and selects the leader as the Handle.
		/// </summary>
		/// <returns>
		/// A detected role equaling the leader's role, if the passed group
		/// contains at least one member, otherwise DetectedRole.Unknown.
		/// </returns>
		public DetectedRole GetRole(DependencyObject value)
		{
			// The value must be a DepoGroup. For any other object the `as` cast yields null and
			// reading MembersInOrder throws NullReferenceException.
			var pair = DetectLeader((value as DepoGroup).MembersInOrder);
			return (pair == null) ? DetectedRole.Unknown : pair.Value.Key;
		}

		/// <summary>
		/// Detects the leader of a group.
		/// </summary>
		/// <returns>The leader of the group.</returns>
		public DependencyObject GetRoleLeader(DependencyObject value)
		{
			var pair = DetectLeader((value as DepoGroup).MembersInOrder);
			// An empty group has no leader, so this returns null.
			return (pair == null) ? null : pair.Value.Value;
		}

		private KeyValuePair<DetectedRole, DependencyObject>? DetectLeader(IEnumerable<DependencyObject> members)
		{
			// Each member gets its role from the detector the guesser picks for that member. The
			// member whose role has the highest Preference leads. For example, a Button
			// (PreferSolitude, 13) beats a Text (PreferSolitude, 3) and a Container (Ambiguous,
			// 0). Wrapping each pair as nullable lets an empty group give null. Both public
			// methods repeat this detection on every call.
			return members
				.Select(
					m => Pair
						.From(guesser
							.GetHeuristicRoleDetector(m)
							.GetRole(m), m)
						.ToNullable()
				)
				.MaxByOrDefault(x => Preference.GetPreference(x.Value.Key.RanorexRole));
		}

	}
}
