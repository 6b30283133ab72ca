using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class IndicatorTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is TickBar)
                return RanorexRole.Indicator;

            if (dependencyObject.GetType().Name.EndsWith("Trackbar"))
                return RanorexRole.Indicator;

            if (dependencyObject.GetType().Name.EndsWith("Indicator"))
                return RanorexRole.Indicator;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "IndicatorBase"))
                return RanorexRole.Indicator;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new IndicatorTypeRule();
    }
}
