/*
 * Applies only suffix patterns, and only to full type names beginning with Infragistics: Control
 * becomes Container, MenuItem becomes MenuItem and Chart becomes Picture, tried in that order;
 * anything else is Unknown.
 */
namespace Ranorex.Plugin.Wpf
{
	using System;
	using System.Windows;

	
	/// <summary>
	/// Extends the controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class InfragisticsCustomLowPriorityRule : IRoleTypeRule {
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			return InfragisticGeneralRule(dependencyObject.GetType().FullName);
		}

		private static RanorexRole InfragisticGeneralRule(string fullTypeName) {
			if(!fullTypeName.StartsWith("Infragistics")) {
				return RanorexRole.Unknown;
			}
			// This check runs first, but a name ending in MenuItem or Chart cannot also end in
			// Control, so the order does not change any result.
			if(fullTypeName.EndsWith("Control")) {
				return RanorexRole.Container;
			}
			if(fullTypeName.EndsWith("MenuItem")) {
				return RanorexRole.MenuItem;
			}
			if(fullTypeName.EndsWith("Chart")) {
				return RanorexRole.Picture;
			}
			return RanorexRole.Unknown;;
		}

		public static readonly IRoleTypeRule Instance = new InfragisticsCustomLowPriorityRule();
	}
}
