/*
 * Assigns the Indicator role to TickBar instances, to types whose simple name ends in Trackbar or
 * Indicator, and to types with IndicatorBase among their hierarchy names; all others get Unknown.
 */
namespace Ranorex.Plugin.Wpf {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the Indicator controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class IndicatorTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			if(dependencyObject is TickBar) {
				return RanorexRole.Indicator;
			}
			// The suffix comparison is case-sensitive, so only the exact spelling "Trackbar" at
			// the end of the name matches.
			if(dependencyObject.GetType().Name.EndsWith("Trackbar")) {
				return RanorexRole.Indicator;
			}
			if (dependencyObject.GetType().Name.EndsWith("Indicator")) {
				return RanorexRole.Indicator;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t=>t.Name).Any(n=>"IndicatorBase"==n)) {
				return RanorexRole.Indicator;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new IndicatorTypeRule();
	}
}
