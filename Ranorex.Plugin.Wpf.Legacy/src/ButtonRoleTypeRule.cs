/*
 * Classifies an element as a button when it derives from WPF's ButtonBase, or when its type name
 * or a name in its inheritance hierarchy matches one of several patterns. Anything else is
 * Unknown. The checks run in order, and the first match wins.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin.Wpf
{
    internal class ButtonRoleTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new ButtonRoleTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // DataGridColumnHeader derives from ButtonBase but is excluded here and again in the
            // ColumnHeader check, so this rule returns Unknown for it. CellRoleTypeRule can
            // classify it as a cell.
            if (dependencyObject is ButtonBase
                && dependencyObject.GetType().FullName !=
                "System.Windows.Controls.Primitives.DataGridColumnHeader")
            {
                return RanorexRole.Button;
            }

            // Suffix checks use the short type Name without its namespace; for example, a type
            // named ToolBarButton matches the Button check below.
            if (dependencyObject.GetType().Name.EndsWith("RibbonTabHeader"))
            {
                return RanorexRole.Button;
            }

            if (dependencyObject.GetType().Name.EndsWith("Navigator"))
            {
                return RanorexRole.Button;
            }

            if (dependencyObject.GetType().Name.EndsWith("Button"))
            {
                return RanorexRole.Button;
            }

            if (dependencyObject.GetType().Name.EndsWith("Buttons"))
            {
                return RanorexRole.Button;
            }

            if (dependencyObject.GetType().Name.EndsWith("RowHeader"))
            {
                return RanorexRole.Button;
            }

            if (dependencyObject.GetType().Name.EndsWith("ColumnHeader")
                && dependencyObject.GetType().FullName !=
                "System.Windows.Controls.Primitives.DataGridColumnHeader")
            {
                return RanorexRole.Button;
            }

            if (dependencyObject.GetType().Name.EndsWith("ButtonControl"))
            {
                return RanorexRole.Button;
            }

            // The remaining checks compare names across the list returned by
            // TypeHelper.GetInheritanceHierarchy, so no reference to the third-party control
            // assemblies is needed. FieldHeaderBase and TileArrowControl are matched by short
            // name, and the DevExpress types by full name.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n =>
                    n == "FieldHeaderBase"))
            {
                return RanorexRole.Button;
            }

            // Type.GetInterface finds an interface by its name and returns null when the type does
            // not implement it.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Any(t =>
                    t.GetInterface("DevExpress.Mvvm.Native.IClickable") != null))
            {
                return RanorexRole.Button;
            }

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name)
                .Any(n => n == "TileArrowControl"))
            {
                return RanorexRole.Button;
            }

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.FullName)
                .Any(n => n == "DevExpress.Xpf.Bars.BarButtonItemLinkControl"))
            {
                return RanorexRole.Button;
            }


            return RanorexRole.Unknown;
        }
    }
}
