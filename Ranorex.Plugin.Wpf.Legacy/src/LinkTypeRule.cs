/*
 * Assigns the Link role to any type whose simple name contains "Hyper" anywhere, such as
 * Hyperlink, and Unknown to all others.
 */
namespace Ranorex.Plugin.Wpf {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Linq;

	
	/// <summary>
	/// Extends the Link controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class LinkTypeRule : IRoleTypeRule {
		
		public RanorexRole GetRole(DependencyObject dependencyObject) {
			// This is a case-sensitive substring test on the name without its namespace.
			if (dependencyObject.GetType().Name.Contains("Hyper")) {
				return RanorexRole.Link;
			}
			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new LinkTypeRule();
	}
}
