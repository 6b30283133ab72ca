/*
 * Assigns MenuBar to WPF Menu instances and to types whose simple name ends in Ribbon; others get
 * Unknown.
 */
namespace Ranorex.Plugin.Wpf {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;

	
	/// <summary>
	/// Extensions for menubar types
	/// </summary>
	internal class MenubarTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			if(dependencyObject is Menu) {
				return RanorexRole.MenuBar;
			}
			// System.Windows.Controls.Ribbon.Ribbon matches here as MenuBar, while
			// InfragisticsCustomHighPriorityRule maps that same full name to TabPageList.
			if (dependencyObject.GetType().Name.EndsWith("Ribbon")) {
				return RanorexRole.MenuBar;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new MenubarTypeRule();
	}
}
