/*
 * Assigns the List role to ItemsControl instances and to types with ItemsControlBase,
 * MapLegendBase or DataControl among their hierarchy names; others get Unknown.
 */
namespace Ranorex.Plugin.Wpf {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the List controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class ListTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			if(dependencyObject is ListBox) {
				return RanorexRole.List;
			}
			// Every ItemsControl subclass gets List from this rule, not only ListBox; that
			// includes Menu, TreeView and ComboBox.
			if(dependencyObject is ItemsControl) {
				return RanorexRole.List;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "ItemsControlBase" == n)) {
				return RanorexRole.List;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "MapLegendBase" == n)) {
				return RanorexRole.List;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "DataControl" == n)) {
				return RanorexRole.List;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new ListTypeRule();
	}
}
