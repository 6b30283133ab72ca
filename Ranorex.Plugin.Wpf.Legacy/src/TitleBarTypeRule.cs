/*
 * Reports TitleBar for any element whose short type name ends in WindowChrome, in any namespace,
 * and Unknown otherwise.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
	internal class TitleBarTypeRule : IRoleTypeRule
	{
	    public static readonly IRoleTypeRule Instance = new TitleBarTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
		{
		    if (dependencyObject.GetType().Name.EndsWith("WindowChrome"))
		    {
		        return RanorexRole.TitleBar;
		    }

		    return RanorexRole.Unknown;
		}
	}
}
