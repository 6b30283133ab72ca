/*
 * Container counterpart of the tab-item rule: a WPF TabControl, or any element whose lineage
 * contains a type ending in TabGroup or named RadTabControlBase or RadPanelBar, gets TabPageList;
 * everything else gets Unknown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
    internal class TabPageListTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new TabPageListTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if(dependencyObject is TabControl)
            {
                return RanorexRole.TabPageList;
            }

            // A suffix test, so a lineage type named like SomeTabGroupItem does not end in
            // TabGroup and is left to the tab-item rule.
            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n.EndsWith("TabGroup")))
            {
                return RanorexRole.TabPageList;
            }

            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RadTabControlBase"))
            {
                return RanorexRole.TabPageList;
            }

            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RadPanelBar"))
            {
                return RanorexRole.TabPageList;
            }

            return RanorexRole.Unknown;
        }
    }
}
