/*
 * Refines the element found under a screen point in three steps run in a fixed order. If the hit
 * is reported invisible, it climbs to the nearest visible ancestor. It then swaps the hit for the
 * smallest sibling that has a visible child covering the point. Last, it descends from that result
 * to the deepest visible visual whose rectangle, or one of whose logical children's rectangles,
 * contains the point.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Ranorex.Libs.Collections;
using Ranorex.Plugin.Wpf.Common;
namespace Ranorex.Plugin.Wpf
{
    static class FromPointRefiner
    {
        public static DependencyObject ImproveBottom(ITreeBuilder tb, DependencyObject value, Point screenPoint)
        {
            // The sibling and geometry steps start from the element this step returns, so an
            // invisible hit is replaced first.
            value = FixInvisibleHit(value);
            value = FixSiblingSelection(value, screenPoint);
            value = SearchElementByGeometry(tb, value, screenPoint);
            return value;
        }
        static DependencyObject FixInvisibleHit(DependencyObject value)
        {
            var isVisible = DepoVisualOperator.Instance.IsVisible(value);
            // A null visibility result leaves the value unchanged; only an explicit false starts
            // the upward walk.
            if (isVisible.HasValue && !isVisible.Value) {
                // The walk goes through logical then visual parents. Invisible parents are passed
                // through and visible ones are taken, and the lowest level wins. A parent whose
                // visibility is null counts as invisible, because GetValueOrDefault yields false.
                value = TreeWalker.WalkDepthFirst(value, cursor => TreeBuilderUtilities.GetLiveParentsEnum(cursor.Current), cursor => {
                    if (!DepoVisualOperator.Instance.IsVisible(cursor.Current).GetValueOrDefault()) {
                        return NodeOperations.Descend;
                    }
                    return NodeOperations.Take;
                }).MinByOrDefault(x => x.Level).Current ?? value;
            }
            return value;
        }
        static DependencyObject SearchElementByGeometry(ITreeBuilder tb, DependencyObject value, Point screenPoint)
        {
            return TreeWalker.WalkDepthFirst(value, x => tb.GetLiveChildren(x.Current, x.Current), cursor => {
                // Nodes deeper than 50 levels below the start are neither taken nor walked.
                if (cursor.Level > 50) {
                    return NodeOperations.None;
                }
                var r = cursor.Current;
                var visualOperator = DepoStrategySelection.GetVisualOperator(r);
                // Non-visual nodes are walked through without being candidates.
                if (!visualOperator.IsVisual(r)) {
                    return NodeOperations.Descend;
                }
                if (visualOperator.IsVisible2D(r)) {
                    // A node also matches when only a logical child covers the point, for example
                    // a content element outside the node's own rectangle.
                    if (visualOperator.GetScreenRectangle(r).Value.Contains(screenPoint) || HasMatchingLogicalChild(r, screenPoint)) {
                        return NodeOperations.TakeAndDescend;
                    }
                }
                return NodeOperations.None;
            }).MaxByOrDefault(x => x.Level).Current ?? value;
        }
        static bool HasMatchingLogicalChild(DependencyObject current, Point screenPoint)
        {
            return LogicalHelper.GetChildren(current).Any(x => DepoVisualOperator.Instance.IsVisible2D(x) && DepoVisualOperator.Instance.GetScreenRectangle(x).Value.Contains(screenPoint));
        }
        static DependencyObject FixSiblingSelection(DependencyObject value, Point screenPoint)
        {
            var v = value as Visual;
            if (v == null) {
                return value;
            }
            var siblings = TryFindBetterSiblings(v, screenPoint).OfType<Visual>();
            // The sibling with the smallest client area wins. For example, 100x20 = 2000 beats
            // 50x50 = 2500. Siblings that are not Visual are dropped by OfType, and with no
            // candidates the original value stays.
            return siblings.MinByOrDefault(x => { var r = DepoVisualOperator.Instance.GetClientRectangle(x).Value; return r.Height * r.Width; }) ?? value;
        }
        static IEnumerable<DependencyObject> TryFindBetterSiblings(Visual value, Point screenPoint)
        {
            var valueRect = DepoVisualOperator.Instance.GetScreenRectangle(value).Value;
            var parent = VisualTreeHelper.GetParent(value);
            if (parent == null) {
                return Enumerable.Empty<DependencyObject>();
            }
            // The hit itself is excluded. A sibling qualifies only if it is visible and one of its
            // own visual children is 2D-visible and contains the point.
            return DepoStrategySelection.GetChildrenEnumerator(parent).GetVisualChildren(parent).SkipValue(value)
                .Where(x => DepoVisualOperator.Instance.IsVisible(x).GetValueOrDefault() && 

                           DepoChildrenEnumerator.Instance.GetVisualChildren(x).Any(c => 
                               DepoVisualOperator.Instance.IsVisible2D(c)  &&
                               DepoVisualOperator.Instance.GetScreenRectangle((Visual)c).Value.Contains(screenPoint)));
        }
    }
}
