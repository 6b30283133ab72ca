/*
 * Gives the TabPage role to a WPF TabItem, or to an object whose inheritance hierarchy has a type
 * named exactly "RadTabItem" or ending in "TabGroupItem" or "RadPanelBarItem". The first matching
 * check returns; otherwise the result is Unknown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class TabItemTypeRule : IRoleTypeRule
    {
		public static readonly IRoleTypeRule Instance = new TabItemTypeRule();
		public RanorexRole GetRole(DependencyObject dependencyObject)
		{
			if (dependencyObject is TabItem)
			{
				return RanorexRole.TabPage;
			}

			if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t=>t.Name).Any(n=>n == "RadTabItem"))
				return RanorexRole.TabPage;

			// Suffix match, so a hierarchy type such as "MyTabGroupItem" also qualifies.
			if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t=>t.Name).Any(n=>n.EndsWith("TabGroupItem")))
				return RanorexRole.TabPage;

			if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t=>t.Name).Any(n=>n.EndsWith("RadPanelBarItem")))
				return RanorexRole.TabPage;
			
			return RanorexRole.Unknown;
        }
    }
}
