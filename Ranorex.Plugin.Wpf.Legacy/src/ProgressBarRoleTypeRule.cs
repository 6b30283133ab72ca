/*
 * Gives the ProgressBar role to a WPF ProgressBar or any subclass of it, and Unknown to every
 * other element so that other rules can decide.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf
{
    internal class ProgressBarRoleTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new ProgressBarRoleTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if(dependencyObject is ProgressBar)
            {
                return RanorexRole.ProgressBar;
            }

            return RanorexRole.Unknown;
        }
    }
}
