/*
 * Reports Tree for a WPF TreeView or subclass, or for a runtime type name ending with
 * TreeMapControl or TreeListView; everything else is Unknown.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class TreeTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole( DependencyObject dependencyObject )
        {
            if ( dependencyObject is TreeView )
            {
                return RanorexRole.Tree;
            }
            
            // Suffix tests need no reference to the control's assembly, so a type named
            // RadTreeListView matches. A null argument passes the is test above as false and then
            // throws here at GetType.
            if ( dependencyObject.GetType().Name.EndsWith( "TreeMapControl" ) )
            {
                return RanorexRole.Tree;
            }
            
            if ( dependencyObject.GetType().Name.EndsWith( "TreeListView" ) )
            {
                return RanorexRole.Tree;
            }
            
            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new TreeTypeRule();
    }
}
