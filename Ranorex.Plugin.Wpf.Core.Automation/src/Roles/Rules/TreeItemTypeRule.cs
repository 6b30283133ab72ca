/*
 * Reports TreeItem for a WPF TreeViewItem or any subclass and Unknown otherwise, including for a
 * null argument, because is is false for null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class TreeItemTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole( DependencyObject dependencyObject )
        {
            if ( dependencyObject is TreeViewItem )
            {
                return RanorexRole.TreeItem;
            }
            
            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new TreeItemTypeRule();
    }
}
