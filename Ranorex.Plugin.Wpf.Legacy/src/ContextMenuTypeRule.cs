/*
 * Maps WPF ContextMenu instances, and any object whose TypeHelper.GetInheritanceHierarchy names
 * include PopupRoot or PopupMenuBase, to the ContextMenu role; everything else gets Unknown.
 */
namespace Ranorex.Plugin.Wpf {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the ContextMenu controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class ContextMenuTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			if(dependencyObject is ContextMenu) {
				return RanorexRole.ContextMenu;
			}
			// The match is by simple type name, so the type can live in any assembly or namespace
			// without a compile-time reference.
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "PopupRoot" == n)) {
				return RanorexRole.ContextMenu;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "PopupMenuBase" == n)) {
				return RanorexRole.ContextMenu;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new ContextMenuTypeRule();
	}
}
