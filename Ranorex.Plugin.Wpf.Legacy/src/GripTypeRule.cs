/*
 * Assigns the Grip role to ResizeGrip and Thumb instances, to types whose simple name ends in
 * Thumb, and to types with XamSliderThumbBase among their hierarchy names; anything else is
 * Unknown.
 */
namespace Ranorex.Plugin.Wpf
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the Grip controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class GripTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			if(dependencyObject is ResizeGrip) {
				return RanorexRole.Grip;
			}
			if(dependencyObject is Thumb) {
				return RanorexRole.Grip;
			}
			// This catches thumb-like types that do not derive from the WPF Thumb class.
			if (dependencyObject.GetType().Name.EndsWith("Thumb")) {
				return RanorexRole.Grip;
			}
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "XamSliderThumbBase"==n)) {
				return RanorexRole.Grip;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new GripTypeRule();
	}
}
