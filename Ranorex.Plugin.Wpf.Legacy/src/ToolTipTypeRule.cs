/*
 * Reports ToolTip for a WPF ToolTip or any subclass of it, found by type test, and Unknown for
 * every other element.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
	internal class ToolTipTypeRule : IRoleTypeRule
	{
	    public static readonly IRoleTypeRule Instance = new ToolTipTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
		{
		    if (dependencyObject is System.Windows.Controls.ToolTip)
		    {
		        return RanorexRole.ToolTip;
		    }

		    return RanorexRole.Unknown;
		}
	}
}
