/*
 * Returns MenuItem for WPF MenuItem instances, subclasses included, and Unknown otherwise; the
 * shared Instance carries no state.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class MenuItemTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is MenuItem)
                return RanorexRole.MenuItem;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new MenuItemTypeRule();
    }
}
