/*
 * Assigns the DateTime role by simple type-name suffix (DatePicker, Calendar, CalendarItem). For
 * types whose namespace begins with DevExpress.Xpf, and only for those, it also matches a DateEdit
 * suffix or a DateEdit name in the inheritance hierarchy. All other types get Unknown.
 */
namespace Ranorex.Plugin.Wpf {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Extends the DateTime controls as defined in RoleDefinitions.xml
    /// </summary>
    internal class DateTimeTypeRule : IRoleTypeRule {
        public RanorexRole GetRole(DependencyObject dependencyObject) {
            if (dependencyObject.GetType().Name.EndsWith("DatePicker")) {
                return RanorexRole.DateTime;
            }
            if (dependencyObject.GetType().Name.EndsWith("Calendar")) {
                return RanorexRole.DateTime;
            }
            // This check is needed separately because "CalendarItem" does not end with "Calendar".
            if (dependencyObject.GetType().Name.EndsWith("CalendarItem")) {
                return RanorexRole.DateTime;
            }
            // Type.Namespace is null for types declared outside any namespace; the
            // null-conditional call then yields null, and the `== true` comparison turns that into
            // false instead of throwing.
            if (dependencyObject.GetType().Namespace?.StartsWith("DevExpress.Xpf") == true) {
                if (dependencyObject.GetType().Name.EndsWith("DateEdit")) {
                    return RanorexRole.DateTime;
                }
                if (TypeHelper.GetInheritanceHierarchy(dependencyObject.GetType()).Select(t => t.Name).Any(n => "DateEdit" == n)) {
                    return RanorexRole.DateTime;
                }
            }
            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new DateTimeTypeRule();
    }
}
