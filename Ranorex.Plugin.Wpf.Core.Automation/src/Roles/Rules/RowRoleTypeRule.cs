/*
 * Gives the Row role to an object whose own type name ends in "Row", or whose inheritance
 * hierarchy has a type with one of several exact names, or implements an interface named
 * "RadRowItem". Checks run in order and the first hit returns. Each check fetches the hierarchy
 * again, and all comparisons use simple names without namespaces.
 */
using System.Linq;
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class RowRoleTypeRule : IRoleTypeRule
    {
		public static readonly IRoleTypeRule Instance = new RowRoleTypeRule();
		public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // Only the object's own type name is tested here, e.g. "DataGridRow"; base-type names
            // are covered by the later checks.
            if (dependencyObject.GetType().Name.EndsWith("Row"))
            {
                return RanorexRole.Row;
            }
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "GridRow"))
                return RanorexRole.Row;

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "CellItemsControlBase"))
                return RanorexRole.Row;
            
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RecordPresenter"))
                return RanorexRole.Row;

            // Gathers the interfaces of every type in the hierarchy and compares their simple
            // names.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).SelectMany(t => t.GetInterfaces()).Any(n => n.Name == "RadRowItem"))
                return RanorexRole.Row;
            
			if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RowControlBase"))
				return RanorexRole.Row;

			return RanorexRole.Unknown;
		}
	}
}
