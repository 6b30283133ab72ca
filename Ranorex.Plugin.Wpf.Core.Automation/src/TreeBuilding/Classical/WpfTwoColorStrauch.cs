/*
 * Records how a WPF element hangs under its ancestors in two separate graphs, one for logical
 * parent edges and one for visual parent edges. From walks upward breadth-first from the bottom
 * element, adding each live visual and logical parent edge as it goes. Any Window or PopupRoot
 * reached as a visual parent becomes a top candidate. After the walk the bottom is set first, then
 * the top is chosen from the candidates, because choosing reads Bottom. Bottom and Top can each be
 * set only once, and only to an element already present in one of the graphs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf.Core.Collections;
using Ranorex.Plugin.Wpf.Core.Common;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;
using System.Linq;


namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Classical {
    internal sealed class WpfTwoColorStrauch : IStrauch<DependencyObject> {
        private readonly Strauch<DependencyObject> logicalStrauch = new Strauch<DependencyObject>();
        private readonly Strauch<DependencyObject> visualStrauch = new Strauch<DependencyObject>();
        public DependencyObject Bottom { get; private set; }
        public DependencyObject Top { get; private set; }

        internal const string TopIsNotAnAncestor = "top is not an ancestor of bottom";

        public static WpfTwoColorStrauch From(DependencyObject bottom) {
            if (bottom == null) throw new ArgumentNullException("bottom");
            WpfTwoColorStrauch result = new WpfTwoColorStrauch();
            var topCandidates = AddSelfAndAncestors(
                                                    result,
                                                    bottom, null);
            // An element with no live parents gets no edges, so it is added here as a lone visual
            // node; otherwise SetBottom would reject it as unknown.
            if (!result.logicalStrauch.Contains(bottom) && !result.visualStrauch.Contains(bottom)) {
                result.visualStrauch.AddNode(bottom);
            }
            result.SetBottom(bottom);
            // SetBottom must run before this call, because GetContainingTop reads result.Bottom to
            // find the bottom's window handle.
            result.SetTop(GetContainingTop(result, topCandidates));
            return result;
        }


        public static IEnumerable<DependencyObject> GetAncestors(DependencyObject depo) {
            if (depo == null) throw new ArgumentNullException("depo");
            // Unlike From, this records no edges. The shared set makes each ancestor come out
            // once, level by level, even where logical and visual paths meet.
            return GetAllParentsIterator(new HashSet<DependencyObject>(), depo);
        }

        public static IEnumerable<DependencyObject> GetVisualAncestors(DependencyObject depo) {
            if (depo == null) throw new ArgumentNullException("depo");
            if (!VisualHelper.IsVisual(depo)) throw new ArgumentException("depo must be a visual element", "depo");
            // Yields visual parents only, starting with the direct parent and leaving out depo
            // itself.
            return GetVisualParentsIterator(depo);
        }


        /// <summary>
        /// Runs lazily: each round gathers the not-yet-seen parents of the previous round's
        /// elements, and the walk stops once a round finds nothing new.
        /// </summary>
        private static IEnumerable<DependencyObject> GetAllParentsIterator(HashSet<DependencyObject> known, DependencyObject depo) {
            IEnumerable<DependencyObject> currentItems = new[]{depo};
            while (currentItems.Any()) {
                var newItems = new HashSet<DependencyObject>();
                foreach (DependencyObject current in currentItems) {
                    foreach (DependencyObject element in TreeBuilderUtilities.GetLiveParentsEnum(current).ToArray()) {
                        if (known.Contains(element)) continue;
                        known.Add(element);
                        newItems.Add(element);
                        yield return element;
                    }
                }
                currentItems = newItems;
            }
        }

        private static IEnumerable<DependencyObject> GetVisualParentsIterator(DependencyObject depo) {
            while ((depo = VisualTreeHelper.GetParent(depo)) != null) {
                yield return depo;
            }
        }

        /// <summary>
        /// Reads both live parents of current and records an edge in the matching graph for each
        /// one. The parents are returned with the visual parent first. isTop depends only on the
        /// visual parent, and lastVisualTop moves to that parent when it is a top window.
        /// </summary>
        private static IEnumerable<DependencyObject> AddEdgesAndReturnParents(
                                                                              WpfTwoColorStrauch value,
                                                                              DependencyObject current,
                                                                              ref DependencyObject lastVisualTop,
                                                                              out bool isTop) {
            DependencyObject logicalParent;
            DependencyObject visualParent;
            TreeBuilderUtilities.GetLiveParents(current, out logicalParent, out visualParent);
            isTop = false;
            var list = new List<DependencyObject>(2);
            if (visualParent != null) {
                value.AddVisualParent(current, visualParent);
                list.Add(visualParent);
                isTop = IsTopWindow(visualParent);
                if (isTop) lastVisualTop = visualParent;
            }
            if (logicalParent != null) {
                value.AddLogicalParent(current, logicalParent);
                list.Add(logicalParent);
            }
            return list;
        }

        private static bool IsTopWindow(DependencyObject depo) {
            // PopupRoot is matched by its full type name because WPF does not expose that type
            // publicly.
            return depo is Window || depo.GetType().FullName == "System.Windows.Controls.Primitives.PopupRoot";
        }

        public void SetBottom(DependencyObject bottom) {
            // Bottom can be set only once, and only to an element already recorded in either
            // graph.
            if (Bottom != null) throw new InvalidOperationException("cannot reset bottom");
            if (bottom == null) throw new ArgumentNullException("bottom");
            if (!logicalStrauch.Contains(bottom) && !visualStrauch.Contains(bottom)) throw new ArgumentOutOfRangeException("bottom");
            Bottom = bottom;
        }

        public void SetTop(DependencyObject top) {
            if (Top != null) throw new InvalidOperationException("cannot reset top");
            if (top == null) throw new ArgumentNullException("top");
            if (!logicalStrauch.Contains(top) && !visualStrauch.Contains(top)) throw new ArgumentOutOfRangeException("top");
            Top = top;
        }

        private static nint? GetContainingHandle(DependencyObject depo) {
            // Null when the element's presentation source is not an HwndSource.
            return (PresentationSource.FromDependencyObject(depo) as HwndSource)?.Handle;
        }

        private static DependencyObject GetContainingTop(WpfTwoColorStrauch result, HashSet<DependencyObject> topCandidates) {
            DependencyObject top = null;
            // With several candidates, the first one whose window handle equals the bottom's wins,
            // and nullable equality also counts two null handles as a match. For example, a bottom
            // in handle H with candidates {popup root in P, Window in H} gets the Window. If
            // nothing matches, the first candidate in set order is taken.
            if (topCandidates.Count > 1) {
                var wintop = GetContainingHandle(result.Bottom);
                foreach (var cand in topCandidates) {
                    var candwin = GetContainingHandle(cand);
                    if (candwin == wintop) {
                        top = cand;
                        break;
                    }
                }
                top = top ?? topCandidates.First();
            }
            else if (topCandidates.Count == 1) {
                top = topCandidates.First();
            }
            else {
                // From never gets here, because AddSelfAndAncestors falls back to the bottom when
                // it finds no top.
                throw new ArgumentException("No top level objects have been supplied.", "topCandidates");
            }
            return top;
        }

        private static HashSet<DependencyObject> AddSelfAndAncestors(WpfTwoColorStrauch result, DependencyObject bottom, DependencyObject top) {
            var lastVisualTop = bottom;
            IEnumerable<DependencyObject> currentItems = new DependencyObject[]{bottom};
            var topCandidates = new HashSet<DependencyObject>();
            // Breadth-first: each round handles the parents found in the previous round. Because
            // newItems is a set, a parent reached from two children in the same round is handled
            // once.
            while (currentItems.Any()) {
                var newItems = new HashSet<DependencyObject>();
                foreach (var current in currentItems) {
                    if (current == top) {
                        topCandidates.Add(current);
                    }
                    bool isTop;
                    var parents = AddEdgesAndReturnParents(result, current, ref lastVisualTop, out isTop);
                    if (isTop) {
                        topCandidates.Add(lastVisualTop);
                    }
                    newItems.AddAll(parents);
                }
                currentItems = newItems;
            }
            // If no window or popup root lies above the bottom, the bottom becomes its own top.
            if (topCandidates.Count == 0) {
                topCandidates.Add(bottom);
            }
            return topCandidates;
        }

        public void AddLogicalParent(DependencyObject start, DependencyObject parent) {
            if (!LogicalHelper.IsLogical(parent)) throw new ArgumentException("parent is not logical", "parent");
            // Edges point from parent to child, so each Strauch grows downward from the ancestors.
            logicalStrauch.AddEdge(parent, start);
        }

        public void AddVisualParent(DependencyObject start, DependencyObject parent) {
            if (!VisualHelper.IsVisual(parent)) throw new ArgumentException("parent is not visual", "parent");
            visualStrauch.AddEdge(parent, start);
        }

        public bool Contains(DependencyObject value) {
            return visualStrauch.Contains(value) || logicalStrauch.Contains(value);
        }

        public IEnumerable<DependencyObject> GetAllNodes() {
            // Elements present in both graphs appear once, with visual nodes listed first.
            return visualStrauch.GetNodes().Concat(logicalStrauch.GetNodes()).Distinct();
        }
    }
}
