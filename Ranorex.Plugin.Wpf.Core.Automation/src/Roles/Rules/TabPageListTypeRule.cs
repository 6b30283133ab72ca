/*
 * Gives the TabPageList role to a WPF TabControl, or to an object whose inheritance hierarchy has
 * a type ending in "TabGroup" or named exactly "RadTabControlBase" or "RadPanelBar". The first
 * matching check returns; otherwise Unknown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class TabPageListTypeRule : IRoleTypeRule
    {
		/// <summary>
		/// Shared instance; the rule keeps no state.
		/// </summary>
		public static readonly IRoleTypeRule Instance = new TabPageListTypeRule();
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is TabControl)
            {
                return RanorexRole.TabPageList;
            }
            
            // "TabGroupItem" does not end in "TabGroup", so item types fail this check unless one
            // of their base types ends that way.
            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n.EndsWith("TabGroup")))
			    return RanorexRole.TabPageList;

            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RadTabControlBase"))
                return RanorexRole.TabPageList;

            if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RadPanelBar"))
                return RanorexRole.TabPageList;

			return RanorexRole.Unknown;
        }
    }
}
