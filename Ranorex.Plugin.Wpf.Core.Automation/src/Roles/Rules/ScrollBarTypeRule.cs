/*
 * Returns the ScrollBar role for a WPF ScrollBar or any subclass, and Unknown for everything else.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class ScrollBarTypeRule : IRoleTypeRule
    {
		public static readonly IRoleTypeRule Instance = new ScrollBarTypeRule();
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is ScrollBar)
            {
                return RanorexRole.ScrollBar;
            }
            return RanorexRole.Unknown;
        }
    }
}
