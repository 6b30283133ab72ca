/*
 * Labels grid and spreadsheet controls as Table by type-name suffix, by a lineage type named
 * DataViewBase, or by an implemented spreadsheet editor interface, after excluding one named grid
 * type first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
    internal class TableRoleTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new TableRoleTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // Must stay first: that type's name ends in Grid, so without this early Unknown the
            // suffix test below would label it Table.
            if(dependencyObject.GetType().FullName.Contains("GrapeCity.Windows.SpreadGrid.GcSpreadGrid"))
            {
                return RanorexRole.Unknown;
            }

            // Excludes the WPF layout Grid and its subclasses, whose names can end in Grid.
            if(dependencyObject.GetType().Name.EndsWith("Grid") &&
                !(dependencyObject is Grid))
            {
                return RanorexRole.Table;
            }

            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "DataViewBase"))
            {
                return RanorexRole.Table;
            }

            // Needed because a name ending in GridControl does not end in Grid.
            if(dependencyObject.GetType().Name.EndsWith("GridControl"))
            {
                return RanorexRole.Table;
            }

            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Any(t => t.GetInterface("Telerik.Windows.Documents.Spreadsheet.Model.ISheetEditor") != null))
            {
                return RanorexRole.Table;
            }

            return RanorexRole.Unknown;
        }
    }
}
