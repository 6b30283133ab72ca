/*
 * Gives the Table role to grid-like controls, chosen by type-name suffix, base-type name, or an
 * interface found by full name. One spread-grid type is first excluded outright. Checks run in
 * order and the first hit returns Table; otherwise Unknown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class TableRoleTypeRule : IRoleTypeRule
    {
		public static readonly IRoleTypeRule Instance = new TableRoleTypeRule();
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // Runs first because that type's name ends in "Grid" and would otherwise get Table; a
            // null FullName makes the comparison false.
            if(dependencyObject.GetType().FullName?.Contains("GrapeCity.Windows.SpreadGrid.GcSpreadGrid") == true)
                return RanorexRole.Unknown;
            
			// Excludes the WPF layout Grid and its subclasses, so "DataGrid" gets Table but a
			// plain Grid panel does not.
			if (dependencyObject.GetType().Name.EndsWith("Grid") && !(dependencyObject is Grid))
            {
                return RanorexRole.Table;
            }
            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "DataViewBase"))
				return RanorexRole.Table;

            if(dependencyObject.GetType().Name.EndsWith("GridControl"))
                return RanorexRole.Table;
            
			// GetInterface looks up the interface by its full name on each type in the hierarchy.
			if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Any(t=>t.GetInterface("Telerik.Windows.Documents.Spreadsheet.Model.ISheetEditor") != null))
				return RanorexRole.Table;

			return RanorexRole.Unknown;
        }
    }
}
