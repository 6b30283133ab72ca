/*
 * Returns the ScrollBar role for a WPF ScrollBar or a type derived from it, and Unknown for any
 * other element passed in.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf
{
    internal class ScrollBarTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new ScrollBarTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject) {
            if(dependencyObject is ScrollBar) {
                return RanorexRole.ScrollBar;
            }

            return RanorexRole.Unknown;
        }
    }
}
