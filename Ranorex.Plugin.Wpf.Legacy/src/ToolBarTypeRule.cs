/*
 * Reports ToolBar for a WPF ToolBar or any subclass of it, found by type test, and Unknown for
 * every other element.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
	internal class ToolBarTypeRule : IRoleTypeRule
	{
	    public static readonly IRoleTypeRule Instance = new ToolBarTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
		{
		    if (dependencyObject is System.Windows.Controls.ToolBar)
		    {
		        return RanorexRole.ToolBar;
		    }

		    return RanorexRole.Unknown;
		}
	}
}
