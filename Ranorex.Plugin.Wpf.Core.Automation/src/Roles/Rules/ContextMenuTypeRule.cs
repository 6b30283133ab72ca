/*
 * Assigns the ContextMenu role to WPF ContextMenu instances and their subclasses, and to any
 * element whose type, or a type in its inheritance list, is named exactly PopupRoot or
 * PopupMenuBase; everything else yields Unknown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class ContextMenuTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is ContextMenu)
                return RanorexRole.ContextMenu;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "PopupRoot"))
                return RanorexRole.ContextMenu;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "PopupMenuBase"))
                return RanorexRole.ContextMenu;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new ContextMenuTypeRule();
    }
}
