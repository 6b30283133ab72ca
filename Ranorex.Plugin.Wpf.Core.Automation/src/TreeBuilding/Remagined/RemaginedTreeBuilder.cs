/*
 * Builds the automation tree for WPF DependencyObjects from a virtualization realizer, a slurper
 * and a role detector. Children come from DepoGroupUtil.GetChildren, which updates virtualization
 * first and then merges eligible visual and logical children; each child is then passed through
 * the slurper, which may put another element in its place. Live children are ordered with grid
 * headers first, and lineage children are limited to those on a given path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined
{
    sealed class RemaginedTreeBuilder : ITreeBuilder
    {
        private readonly IVirtualizedElementRealizer realizer;
        private readonly IDepoSlurper slurper;
        private readonly IRoleDetector roleDetector;
        private readonly Boolean includeContentPresenter;

        public RemaginedTreeBuilder(
            IVirtualizedElementRealizer realizer,
            IDepoSlurper slurper,
            IRoleDetector roleDetector,
            Boolean includeContentPresenter)
        {
            this.realizer = realizer;
            this.slurper = slurper;
            this.roleDetector = roleDetector;
            this.includeContentPresenter = includeContentPresenter;
        }

        public DependencyObject RefineRootElement(DependencyObject root)
        {
            return slurper.SlurpFromFixedElement(root);
        }

        public Boolean UpdateElement(DependencyObject element)
        {
            // True when the slurper keeps the element itself, false when it maps it to another.
            return slurper.SlurpFromFixedElement(element) == element;
        }

        public IEnumerable<DependencyObject> GetLiveChildren(DependencyObject start, DependencyObject apparentParent)
        {
            return GetChildrenOfItem(start).OrderByWeight(TreeBuilderUtilities.GridHeadersFirst);
        }

        public IEnumerable<DependencyObject> GetLineageChildren(DependencyObject start, IStrauch<DependencyObject> lineage)
        {
            // A DepoGroup is kept if any of its members is in the lineage; any other child must be
            // in the lineage itself.
            return GetChildrenOfItem(start).Where(x => x is DepoGroup group
                    ? group.MembersInOrder.Any(member => lineage.Contains(member))
                    : lineage.Contains(x)
                );
        }

        public IStrauch<DependencyObject> GetStrauchFrom(DependencyObject start)
        {
            return WpfSimpleStrauch.From(start, includeContentPresenter);
        }

        public DependencyObject HitTest(Visual visual, Point screenPoint)
        {
            // A new handler per call keeps its stack free of earlier hits; the screen point is
            // turned into the visual's own coordinates first.
            return new HitTestHandler(roleDetector).HitTest(
                visual,
                visual.PointFromScreen(screenPoint));
        }

        IEnumerable<DependencyObject> GetChildrenOfItem(DependencyObject current)
        {
            // ToArray runs realization and slurping once, so callers that enumerate the result
            // again see the same elements.
            return DepoGroupUtil.GetChildren(realizer, current, includeContentPresenter).Select(slurper.SlurpFromFixedElement).ToArray();
        }
    }
}
