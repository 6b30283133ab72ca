/*
 * Gives a suffix-based fallback role to types whose full name starts with Infragistics: Control
 * maps to Container, MenuItem to MenuItem and Chart to Picture, and anything else to Unknown.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class InfragisticsCustomLowPriorityRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            var fullTypeName = dependencyObject.GetType().FullName;

            return InfragisticGeneralRule(fullTypeName);
        }

        private static RanorexRole InfragisticGeneralRule(string fullTypeName)
        {
            if (!fullTypeName.StartsWith("Infragistics"))
            {
                return RanorexRole.Unknown;
            }

            // Control is tested first, so a name ending in MenuItemControl becomes Container, not
            // MenuItem. This rule consults no exact-name table.
            if (fullTypeName.EndsWith("Control"))
            {
                return RanorexRole.Container;
            }

            if (fullTypeName.EndsWith("MenuItem"))
            {
                return RanorexRole.MenuItem;
            }

            if (fullTypeName.EndsWith("Chart"))
            {
                return RanorexRole.Picture;
            }

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new InfragisticsCustomLowPriorityRule();
    }
}
