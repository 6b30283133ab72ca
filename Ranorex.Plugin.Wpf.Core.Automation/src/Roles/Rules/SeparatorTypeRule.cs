/*
 * Gives the Separator role to a WPF Separator or subclass, or to any object whose type name ends
 * in "Seperator". All other objects get Unknown.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    class SeparatorTypeRule : IRoleTypeRule
    {
		public static readonly IRoleTypeRule Instance = new SeparatorTypeRule();
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject is Separator)
            {
                return RanorexRole.Separator;
            }
            // Matches only the spelling "Seperator" and only the object's own type name, not its
            // base types.
            if (dependencyObject.GetType().Name.EndsWith("Seperator"))
            {
                return RanorexRole.Separator;
            }
            return RanorexRole.Unknown;
        }
    }
}
