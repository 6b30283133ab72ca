/*
 * Classifies an element as a table row when its own type name ends with Row or its lineage
 * contains one of several known row base types or a row interface; otherwise Unknown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
    internal class RowRoleTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new RowRoleTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            var hierarchy = TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType());
            // Uses the runtime type's simple name, so a DataGridRow or any custom type named like
            // FooRow qualifies.
            if(dependencyObject.GetType().Name.EndsWith("Row"))
            {
                return RanorexRole.Row;
            }

            if(hierarchy.Select(t => t.Name).Any(n => n == "GridRow"))
            {
                return RanorexRole.Row;
            }

            if(hierarchy.Select(t => t.Name).Any(n => n == "CellItemsControlBase"))
            {
                return RanorexRole.Row;
            }

            if(hierarchy.Select(t => t.Name).Any(n => n == "RecordPresenter"))
            {
                return RanorexRole.Row;
            }

            // Gathers the interfaces of every type in the lineage and compares their simple names,
            // so the interface is found even when only a base type declares it.
            if(hierarchy.SelectMany(t => t.GetInterfaces()).Any(n => n.Name == "RadRowItem"))
            {
                return RanorexRole.Row;
            }

            if(hierarchy.Select(t => t.Name).Any(n => n == "RowControlBase"))
            {
                return RanorexRole.Row;
            }

            return RanorexRole.Unknown;
        }
    }
}
