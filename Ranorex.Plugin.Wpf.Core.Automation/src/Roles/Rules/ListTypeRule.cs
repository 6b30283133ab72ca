/*
 * Assigns the List role to items controls and to types with an inherited type named
 * ItemsControlBase, MapLegendBase or DataControl.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class ListTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is ListBox)
                return RanorexRole.List;

            // ItemsControl also covers ListBox, Menu, TreeView and ComboBox, so this rule on its
            // own reports every one of them as List.
            if (dependencyObject is ItemsControl)
                return RanorexRole.List;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "ItemsControlBase"))
                return RanorexRole.List;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "MapLegendBase"))
                return RanorexRole.List;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "DataControl"))
                return RanorexRole.List;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new ListTypeRule();
    }
}
