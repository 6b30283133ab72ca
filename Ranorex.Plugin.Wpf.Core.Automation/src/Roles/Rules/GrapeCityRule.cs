/*
 * Maps a small set of GrapeCity spread-grid types to roles by exact full type name and returns
 * Unknown for anything else.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal sealed class GrapeCityRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // The lookup uses the dictionary's default ordinal, case-sensitive comparer on exact
            // names, so subclasses of the listed types are not matched.
            if (RoleMap.TryGetValue(dependencyObject.GetType().FullName, out var role))
            {
                return role;
            }
            return RanorexRole.Unknown;
        }

        /// <summary>
        /// The grid itself maps to Table, its rows to Row and its cells to Cell, while its internal
        /// viewer and manipulation layers map to Decorator.
        /// </summary>
        private static readonly Dictionary<string, RanorexRole> RoleMap = new Dictionary<string, RanorexRole>
        {
            #region Grapecity
            {"GrapeCity.Windows.SpreadGrid.GcSpreadGrid", RanorexRole.Table},
            {"GrapeCity.Windows.SpreadGrid.Presenters.SpreadGridViewer", RanorexRole.Decorator},
            {"GrapeCity.Windows.SpreadGrid.Presenters.ManipulationContainer", RanorexRole.Decorator},
            {"GrapeCity.Windows.SpreadGrid.Cell", RanorexRole.Cell},
            {"GrapeCity.Windows.SpreadGrid.Row", RanorexRole.Row},
            #endregion
        };
        /// <summary>
        /// Holds only static read-only data, so this one instance can be shared.
        /// </summary>
        public static readonly IRoleTypeRule Instance = new GrapeCityRule();
    }
}
