/*
 * Turns a point, or a given bottom element, into the chain of elements running from a refined root
 * down toward that element. The element hit-tested under the point is handed to GetLineage, which
 * builds a Strauch for it and walks that Strauch from the top down.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Base {
    internal static class FromPointHelper {
        public static IEnumerable<DependencyObject> GetDependencyObjectLineageFromPointPlain(
                                                                                             ClientContext ctx,
                                                                                             Visual visual,
                                                                                             Point point) {
            var bottommost = ctx.TreeBuilder.HitTest(visual, point);
            // When nothing is under the point the result is null rather than an empty sequence, so
            // callers must check for null.
            if (bottommost == null)
                return null;

            return GetLineage(ctx.TreeBuilder, bottommost);
        }




        public static IEnumerable<DependencyObject> GetLineage(
                                                               ITreeBuilder tb,
                                                               DependencyObject bottom) {
            var lineage = tb.GetStrauchFrom(bottom);
            // The walk starts at the refined top, and each step takes only the first lineage child
            // of the current element. The walk ends once the lambda returns null because no child
            // is left.
            return Seq.Unfold(
                              new q<DependencyObject>(tb.RefineRootElement(lineage.Top)),
                              value => {
                                  var child = tb.GetLineageChildren(value.Current, lineage)
                                                .FirstOrDefault();
                                  return child == null ? null : new q<DependencyObject>(child);
                              })
                        .Select(x => x.Current);
        }
    }
}
