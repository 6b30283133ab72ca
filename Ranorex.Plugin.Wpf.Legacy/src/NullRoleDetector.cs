/*
 * Role detector that treats every element as an Unknown role with passthrough selection, uses a
 * preference that rates all roles equally, and makes each element its own leader.
 */
using System.Windows;
using JetBrains.Annotations;

namespace Ranorex.Plugin.Wpf
{
    internal sealed class NullRoleDetector : IRoleDetector
    {
        [NotNull]
        public static readonly IRoleDetector Instance = new NullRoleDetector();

        [NotNull]
        public IRolePreference Preference => NullPreference.Instance;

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
