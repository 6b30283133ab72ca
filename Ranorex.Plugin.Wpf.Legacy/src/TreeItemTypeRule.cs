/*
 * Reports TreeItem for a WPF TreeViewItem or any subclass of it, found by type test, and Unknown
 * for every other element.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
	internal class TreeItemTypeRule : IRoleTypeRule
	{
	    public static readonly IRoleTypeRule Instance = new TreeItemTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
		{
		    if (dependencyObject is System.Windows.Controls.TreeViewItem)
		    {
		        return RanorexRole.TreeItem;
		    }

		    return RanorexRole.Unknown;
		}
	}
}
