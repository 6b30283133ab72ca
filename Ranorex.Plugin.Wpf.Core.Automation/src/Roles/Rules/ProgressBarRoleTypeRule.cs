/*
 * Returns the ProgressBar role for a WPF ProgressBar or any subclass, and Unknown for everything
 * else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class ProgressBarRoleTypeRule : IRoleTypeRule
    {
		public static readonly IRoleTypeRule Instance = new ProgressBarRoleTypeRule();
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is ProgressBar)
            {
                return RanorexRole.ProgressBar;
            }
            return RanorexRole.Unknown;
        }
    }
}
