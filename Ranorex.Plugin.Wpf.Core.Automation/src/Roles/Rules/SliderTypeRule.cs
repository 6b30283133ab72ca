/*
 * Gives the Slider role to a WPF Slider, a Track, or any object with a base type named
 * "RangeBase". Checks run in order and the first hit returns; all other objects get Unknown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class SliderTypeRule : IRoleTypeRule
    {
		public static readonly IRoleTypeRule Instance = new SliderTypeRule();
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is Slider)
            {
                return RanorexRole.Slider;
            }
            if (dependencyObject is Track)
            {
                return RanorexRole.Slider;
            }
            
			// In WPF, ProgressBar and ScrollBar also derive from RangeBase, so this rule reports
			// Slider for them as well.
			if(TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => n == "RangeBase"))
				return RanorexRole.Slider;

			return RanorexRole.Unknown;
        }
    }
}
