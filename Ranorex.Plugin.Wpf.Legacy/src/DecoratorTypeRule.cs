/*
 * Assigns the Decorator role to WPF Decorators, DefinitionBase objects, shapes and a set of
 * name-based patterns. It returns Container for AdornerBase descendants and
 * FrameworkContentElement objects, so not every hit yields Decorator. Order matters: a Panel
 * returns Unknown midway, which keeps panels away from the later name checks.
 */
namespace Ranorex.Plugin.Wpf {
	using System;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Shapes;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the Decorator controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class DecoratorTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			if(dependencyObject is Decorator) {
				return RanorexRole.Decorator;
			}
			if (dependencyObject is DefinitionBase) {
				return RanorexRole.Decorator;
			}
			// Any type whose namespace starts with the namespace of Rectangle,
			// System.Windows.Shapes, matches; a null namespace compares as false.
			if (dependencyObject.GetType().Namespace?.StartsWith(typeof(Rectangle).Namespace) == true)  {
				return RanorexRole.Decorator;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "Shape" == n)) {
				return RanorexRole.Decorator;
			}
			if (dependencyObject.GetType().Name.EndsWith("Decorator")) {
				return RanorexRole.Decorator;
			}
			// Returning Unknown here stops a Panel subclass named, for example, "AxisPanel" or
			// "BorderPanel" from reaching the Axis and Border checks below. Panels with a
			// Decorator suffix were already caught above.
			if (dependencyObject is Panel) {
				return RanorexRole.Unknown;
			}

			if (dependencyObject.GetType().Name.EndsWith("Border")) {
				return RanorexRole.Decorator;
			}
			if (dependencyObject.GetType().Name.EndsWith("Settings")) {
				return RanorexRole.Decorator;
			}
			if (dependencyObject.GetType().Name.EndsWith("Source")) {
				return RanorexRole.Decorator;
			}
			if (dependencyObject.GetType().Name.Contains("Axis")) {
				return RanorexRole.Decorator;
			}

			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n.EndsWith("AdornerBase"))) {
				return RanorexRole.Container;
			}
			if (dependencyObject.GetType().Name.Contains("Axis") && !(dependencyObject is Panel)) {
				return RanorexRole.Decorator;
			}
			if (dependencyObject.GetType().Name.EndsWith("Definition")) {
				return RanorexRole.Decorator;
			}
			if (dependencyObject.GetType().Name.EndsWith("RadLine")) {
				return RanorexRole.Decorator;
			}
			// This check comes last, so a FrameworkContentElement whose name matched an earlier
			// Decorator pattern keeps the Decorator role.
			if (dependencyObject is FrameworkContentElement) {
				return RanorexRole.Container;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new DecoratorTypeRule();
	}
}
