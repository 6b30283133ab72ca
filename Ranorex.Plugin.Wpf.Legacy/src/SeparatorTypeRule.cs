/*
 * Recognizes separators either as WPF Separator instances or by a runtime type name ending in
 * Seperator; any other element yields the Unknown role.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf
{
    internal class SeparatorTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new SeparatorTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject) {
            if(dependencyObject is Separator) {
                return RanorexRole.Separator;
            }

            if(dependencyObject.GetType().Name.EndsWith("Seperator")) {
                return RanorexRole.Separator;
            }

            return RanorexRole.Unknown;
        }
    }
}
