/*
 * Reports Tree for a WPF TreeView or subclass, or for a type whose short name ends in
 * TreeMapControl or TreeListView; otherwise Unknown.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
	internal class TreeTypeRule : IRoleTypeRule
	{
	    public static readonly IRoleTypeRule Instance = new TreeTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
		{
		    if (dependencyObject is System.Windows.Controls.TreeView)
		    {
		        return RanorexRole.Tree;
		    }

		    // Suffix tests ignore the namespace, so same-named types from any control library
		    // match.
		    if (dependencyObject.GetType().Name.EndsWith("TreeMapControl"))
		    {
		        return RanorexRole.Tree;
		    }

		    if (dependencyObject.GetType().Name.EndsWith("TreeListView"))
		    {
		        return RanorexRole.Tree;
		    }

		    return RanorexRole.Unknown;
		}
	}
}
