/*
 * Returns MenuBar for WPF Menu and its subclasses, and for any type whose short name ends in
 * Ribbon, such as System.Windows.Controls.Ribbon.Ribbon; otherwise it returns Unknown.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class MenubarTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is Menu)
                return RanorexRole.MenuBar;

            if (dependencyObject.GetType().Name.EndsWith("Ribbon"))
                return RanorexRole.MenuBar;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new MenubarTypeRule();
    }
}
