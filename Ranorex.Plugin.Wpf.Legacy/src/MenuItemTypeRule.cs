/*
 * Maps a WPF MenuItem, or any subclass since the check uses is, to the MenuItem role and reports
 * Unknown for everything else.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf
{
    internal class MenuItemTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new MenuItemTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if(dependencyObject is MenuItem)
            {
                return RanorexRole.MenuItem;
            }

            return RanorexRole.Unknown;
        }
    }
}
