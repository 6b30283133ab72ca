/*
 * Classifies an element as a table cell, or as a list item when its name ends in CellControl. It
 * does this from type-name suffixes and from names in the element's inheritance hierarchy.
 */
using System;
using System.Linq;
using System.Windows;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin.Wpf
{
    internal class CellRoleTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new CellRoleTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // A name ending in CellControl does not end in Cell, so such a name reaches the next
            // check. DataGridCell gives Cell, while GridCellControl gives ListItem.
            if (dependencyObject.GetType().Name.EndsWith("Cell"))
            {
                return RanorexRole.Cell;
            }

            if (dependencyObject.GetType().Name.EndsWith("CellControl"))
            {
                return RanorexRole.ListItem;
            }

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n =>
                    n == "CellEditor"))
            {
                return RanorexRole.Cell;
            }

            // A DataGridColumnHeader counts as a cell only when it has a public Column property
            // whose value is non-null.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.FullName)
                    .Any(n => n == "System.Windows.Controls.Primitives.DataGridColumnHeader") &&
                GetPropValue(dependencyObject, "Column") != null)
            {
                return RanorexRole.Cell;
            }

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name)
                .Any(n => n == "RowColumnHeadingBase"))
            {
                return RanorexRole.Cell;
            }

            return RanorexRole.Unknown;
        }

        /// <summary>
        /// Reads a public property by name through reflection, and returns null when src is null or
        /// has no such property.
        /// </summary>
        private static object GetPropValue(object src, string propName)
        {
            return src?.GetType().GetProperty(propName)?.GetValue(src, null);
        }
    }
}
