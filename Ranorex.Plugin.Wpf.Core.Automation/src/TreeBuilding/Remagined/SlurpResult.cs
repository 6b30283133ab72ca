/*
 * Immutable result of a slurp: the elements taken, whether every available child was taken, and
 * the best role found. The constructor is private, so instances come from the three factories;
 * Empty holds no elements, a false flag and RanorexRole.Unknown, while default(SlurpResult) has
 * null SlurpableElements instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined
{
    internal struct SlurpResult
    {
        public readonly IEnumerable<DependencyObject> SlurpableElements;

        public readonly Boolean HasSlurpedAllAvailableChildren;

        public readonly RanorexRole BestRole;

        private SlurpResult(IEnumerable<DependencyObject> slurpable, Boolean hasSlurpedAll, RanorexRole bestRole)
        {
            SlurpableElements = slurpable;
            HasSlurpedAllAvailableChildren = hasSlurpedAll;
            BestRole = bestRole;
        }

        public static SlurpResult Complete(IEnumerable<DependencyObject> children, RanorexRole bestRole)
        {
            return new SlurpResult(children, true, bestRole);
        }

        public static SlurpResult Partial(IEnumerable<DependencyObject> children, RanorexRole bestRole)
        {
            return new SlurpResult(children, false, bestRole);
        }

        public static SlurpResult Empty()
        {
            return new SlurpResult(Enumerable.Empty<DependencyObject>(), false, RanorexRole.Unknown);
        }
    }
}
