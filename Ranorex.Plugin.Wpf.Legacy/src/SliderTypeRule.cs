/*
 * Treats WPF sliders, their Track parts, and any element with a type named RangeBase in its
 * lineage as Slider, returning Unknown otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
    internal class SliderTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new SliderTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject) {
            if(dependencyObject is Slider) {
                return RanorexRole.Slider;
            }

            if(dependencyObject is Track) {
                return RanorexRole.Slider;
            }

            // Because the test is by name, any lineage listing RangeBase qualifies, and in WPF
            // RangeBase is also the base of ProgressBar and ScrollBar.
            if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RangeBase")) {
                return RanorexRole.Slider;
            }

            return RanorexRole.Unknown;
        }
    }
}
