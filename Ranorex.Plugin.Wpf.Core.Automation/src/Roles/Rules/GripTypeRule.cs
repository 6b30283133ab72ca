using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class GripTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is ResizeGrip)
                return RanorexRole.Grip;

            if (dependencyObject is Thumb)
                return RanorexRole.Grip;

            if (dependencyObject.GetType().Name.EndsWith("Thumb"))
                return RanorexRole.Grip;

            if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "XamSliderThumbBase"))
                return RanorexRole.Grip;

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new GripTypeRule();
    }
}
