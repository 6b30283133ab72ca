/*
 * Resolves roles by exact full type name, mapping five listed spread-grid type names to Table,
 * Decorator, Cell or Row; any type not listed gets Unknown.
 */
namespace Ranorex.Plugin.Wpf {
	using System.Collections.Generic;
	using System.Windows;


	/// <summary>
	/// Role definitions for GrapeCity controls
	/// </summary>
	internal sealed class GrapeCityRule : IRoleTypeRule {
		/// <summary>
		/// Keys are exact and case-sensitive; a derived type has a different full name and falls
		/// through to Unknown.
		/// </summary>
		private static readonly Dictionary<string, RanorexRole> RoleMap = new Dictionary<string, RanorexRole> {
			{ "GrapeCity.Windows.SpreadGrid.GcSpreadGrid", RanorexRole.Table },
			{ "GrapeCity.Windows.SpreadGrid.Presenters.SpreadGridViewer", RanorexRole.Decorator },
			{ "GrapeCity.Windows.SpreadGrid.Presenters.ManipulationContainer", RanorexRole.Decorator },
			{ "GrapeCity.Windows.SpreadGrid.Cell", RanorexRole.Cell },
			{ "GrapeCity.Windows.SpreadGrid.Row", RanorexRole.Row },
		};


		public RanorexRole GetRole(DependencyObject dependencyObject) {
			RanorexRole role;

			if (RoleMap.TryGetValue(dependencyObject.GetType().FullName, out role)) {
				return role;
			}

			return RanorexRole.Unknown;
		}

		public static readonly IRoleTypeRule Instance = new GrapeCityRule();
	}
}
