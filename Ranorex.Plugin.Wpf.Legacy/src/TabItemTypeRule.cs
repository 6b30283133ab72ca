/*
 * Maps tab-like items to the TabPage role: WPF TabItem instances, plus any element whose lineage
 * has a type named RadTabItem or ending in TabGroupItem or RadPanelBarItem. Each test walks the
 * lineage afresh and the first hit wins; no match yields Unknown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
    internal class TabItemTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new TabItemTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if(dependencyObject is TabItem)
            {
                return RanorexRole.TabPage;
            }
            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RadTabItem"))
            {
                return RanorexRole.TabPage;
            }
            // Suffix match: a lineage type called DocumentTabGroupItem qualifies, but
            // TabGroupItemBase does not.
            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n.EndsWith("TabGroupItem")))
            {
                return RanorexRole.TabPage;
            }
            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n.EndsWith("RadPanelBarItem")))
            {
                return RanorexRole.TabPage;
            }

            return RanorexRole.Unknown;
        }
    }
}
