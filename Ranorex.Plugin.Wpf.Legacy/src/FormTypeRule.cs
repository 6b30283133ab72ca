/*
 * Gives the Form role to objects with Window or WindowBase among their hierarchy names, to WPF
 * Popup instances and to types whose simple name ends in Dialog; all others get Unknown.
 */
namespace Ranorex.Plugin.Wpf
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the Form controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class FormTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			// The test is by name rather than `is Window`, so window types from other libraries
			// that share the name Window or WindowBase also count.
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "Window" == n)) {
				return RanorexRole.Form;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "WindowBase" == n)) {
				return RanorexRole.Form;
			}
			// popups are popup forms
			if (dependencyObject is Popup) {
				return RanorexRole.Form;
			}
			if (dependencyObject.GetType().Name.EndsWith("Dialog")) {
				return RanorexRole.Form;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new FormTypeRule();
	}
}
