/*
 * Gives Column for any element whose short type name ends in Column, such as DataGridTextColumn,
 * and Unknown otherwise.
 */
using System.Windows;
using Ranorex.Plugin.Wpf;

namespace Ranorex.Plugin.Wpf
{
    internal class ColumnTypeRule : IRoleTypeRule
    {
        public static readonly IRoleTypeRule Instance = new ColumnTypeRule();

        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            if (dependencyObject.GetType().Name.EndsWith("Column"))
            {
                return RanorexRole.Column;
            }

            return RanorexRole.Unknown;
        }
    }
}
