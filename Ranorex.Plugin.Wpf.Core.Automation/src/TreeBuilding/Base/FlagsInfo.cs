/*
 * Bundles three tree-building switches into an object that cannot change after construction.
 * Instances come only from the two From factories: one takes the flags directly, the other reads
 * them from a TreeBuildConfiguration.
 */
using Ranorex.Plugin.Wpf.Core.TreeBuilding;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base {
    internal sealed class FlagsInfo {
        private FlagsInfo(bool showAll, bool realizeVirtualizedItems, bool includeContentPresenter) {
            ShowAll = showAll;
            RealizeVirtualizedItems = realizeVirtualizedItems;
            IncludeContentPresenter = includeContentPresenter;
        }

        public bool ShowAll { get; }
        public bool RealizeVirtualizedItems { get; }
        public bool IncludeContentPresenter { get; }

        public static FlagsInfo From(bool showAll, bool realizeVirtualizedItems, bool includeContentPresenter) {
            return new FlagsInfo(showAll, realizeVirtualizedItems, includeContentPresenter);
        }

        /// <summary>
        /// ShowAll and RealizeVirtualizedItems come from the Common section, and
        /// IncludeContentPresenter comes from the Remagined section.
        /// </summary>
        public static FlagsInfo From(TreeBuildConfiguration configuration) {
            return From(configuration.Common.ShowAll,
                        configuration.Common.RealizeVirtualizedItems,
                        configuration.Remagined.IncludeContentPresenter);
        }
    }
}
