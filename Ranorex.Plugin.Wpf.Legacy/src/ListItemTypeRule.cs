/*
 * Assigns the ListItem role to ListBoxItem and StatusBarItem instances, to two types matched by
 * name, and to types with RadTileViewItem among their hierarchy names; others get Unknown.
 */
namespace Ranorex.Plugin.Wpf {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the ListItem controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class ListItemTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			if(dependencyObject is ListBoxItem) {
				return RanorexRole.ListItem;
			}
			if(dependencyObject is StatusBarItem) {
				return RanorexRole.ListItem;
			}
			// This test compares the full name, but the next one compares only the simple name, so
			// RadColorPaletteViewItem matches from any namespace while the gallery type must sit
			// in its exact namespace.
			if(dependencyObject.GetType().FullName=="DevExpress.Xpf.Bars.GalleryItemControl") {
				return RanorexRole.ListItem;
			}
			if(dependencyObject.GetType().Name == "RadColorPaletteViewItem") {
				return RanorexRole.ListItem;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "RadTileViewItem" == n)) {
				return RanorexRole.ListItem;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new ListItemTypeRule();
	}
}
