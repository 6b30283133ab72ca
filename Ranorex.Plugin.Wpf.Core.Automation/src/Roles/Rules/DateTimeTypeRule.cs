/*
 * Assigns the DateTime role by type-name suffix: DatePicker, Calendar and CalendarItem match for
 * any vendor, while DateEdit is accepted only for types in namespaces starting with
 * DevExpress.Xpf.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class DateTimeTypeRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject.GetType().Name.EndsWith("DatePicker"))
                return RanorexRole.DateTime;

            if (dependencyObject.GetType().Name.EndsWith("Calendar"))
                return RanorexRole.DateTime;

            if (dependencyObject.GetType().Name.EndsWith("CalendarItem"))
                return RanorexRole.DateTime;

            // Namespace is null for types in the global namespace; the ?. together with == true
            // turns that case into false instead of throwing. Inside this block, a DateEdit match
            // can come from the type's own name suffix or from an inherited type named exactly
            // DateEdit.
            if (dependencyObject.GetType().Namespace?.StartsWith("DevExpress.Xpf") == true)
            {
                if (dependencyObject.GetType().Name.EndsWith("DateEdit"))
                    return RanorexRole.DateTime;

                if (dependencyObject.GetType().GetInheritanceHierarchy().Select(t => t.Name).Any(n => n == "DateEdit"))
                    return RanorexRole.DateTime;
            }

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new DateTimeTypeRule();
    }
}
