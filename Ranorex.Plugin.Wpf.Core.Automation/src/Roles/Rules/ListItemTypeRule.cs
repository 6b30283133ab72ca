/*
 * Assigns the ListItem role to ListBoxItem and StatusBarItem with their subclasses, plus a few
 * named third-party item types.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class ListItemTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is ListBoxItem)
                return RanorexRole.ListItem;

            if (dependencyObject is StatusBarItem)
                return RanorexRole.ListItem;

            // The next three tests differ in reach. The first needs an exact full name, the second
            // an exact short name with no subclasses, and the third, for RadTileViewItem, also
            // matches subclasses through the inheritance list.
            if (dependencyObject.GetType().FullName == "DevExpress.Xpf.Bars.GalleryItemControl")
                return RanorexRole.ListItem;

            if (dependencyObject.GetType().Name == "RadColorPaletteViewItem")
                return RanorexRole.ListItem;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "RadTileViewItem"))
                return RanorexRole.ListItem;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new ListItemTypeRule();
    }
}
