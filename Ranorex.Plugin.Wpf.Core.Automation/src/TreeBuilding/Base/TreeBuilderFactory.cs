/*
 * Assembles an ITreeBuilder from the flags and hands it a realizer for virtualized elements, a
 * slurper and the role detector. With ShowAll the slurper is the shared NotSlurper; otherwise a
 * GroupingSlurper wraps a HackyMultiSlurpStrategy and receives the DepoMap and the role detector.
 * RealizeVirtualizedItems chooses between the shared no-op realizer and a new
 * VirtualizedElementRealizer over the DepoHelper. IncludeContentPresenter goes to both the tree
 * builder and the slurp strategy.
 */
using System.Windows;
using System.Windows.Automation;
using Ranorex.Plugin.Wpf.Core.Common;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Classical;
using ItemsControl = System.Windows.Controls.ItemsControl;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base {
    internal sealed class TreeBuilderFactory {
        private readonly DepoHelper depoHelper;
        private readonly DepoMap depoMap;
        private readonly IRoleDetector roleDetector;

        public TreeBuilderFactory(DepoHelper dh, DepoMap dm, IRoleDetector roleDetector) {
            depoHelper = dh;
            depoMap = dm;
            this.roleDetector = roleDetector;
        }
        
        /// <summary>
        /// Always builds a RemaginedTreeBuilder, with each strategy chosen from the flags.
        /// </summary>
        public ITreeBuilder GetTreeBuilder(FlagsInfo flags) {
            // GetVirtualizedElementRealizer is called here and again inside GetTreeSlurper. When
            // realization is on, the builder and the slurp strategy therefore get two separate
            // realizer instances.
            return
                new RemaginedTreeBuilder(GetVirtualizedElementRealizer(flags),
                                         GetTreeSlurper(flags, roleDetector), roleDetector, flags.IncludeContentPresenter);
        }

        private IDepoSlurper GetTreeSlurper(FlagsInfo fi, IRoleDetector roleDetector) {
            // ShowAll skips grouping entirely and uses NotSlurper.
            if (fi.ShowAll) {
                return NotSlurper.Instance;
            }
            else {
                // The roleDetector parameter shadows the field. The strategy receives the
                // parameter and GroupingSlurper receives the field, which are the same object when
                // this is called from GetTreeBuilder.
                IDepoSlurper groupingSlurper = new GroupingSlurper(
                                                                   GetSlurpStrategy(
                                                                                    GetVirtualizedElementRealizer(fi),
                                                                                    roleDetector, fi),
                                                                   depoMap,
                                                                   this.roleDetector);
                return groupingSlurper;
            }
        }

        private IVirtualizedElementRealizer GetVirtualizedElementRealizer(FlagsInfo fi) {
            if (!fi.RealizeVirtualizedItems) {
                return NopRealizer.Instance;
            }
            else {
                // A new realizer is made on each call; only the no-op realizer is shared.
                return new VirtualizedElementRealizer(depoHelper);
            }
        }

        private ISlurpStrategy GetSlurpStrategy(IVirtualizedElementRealizer vir, IRoleDetector roleDetector, FlagsInfo fi) {
            return new HackyMultiSlurpStrategy(vir, roleDetector, fi.IncludeContentPresenter);
        }
    }
}
