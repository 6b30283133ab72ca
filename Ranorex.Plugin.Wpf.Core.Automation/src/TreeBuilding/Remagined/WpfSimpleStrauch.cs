/*
 * Builds the chain of ancestors of a starting WPF element, as reported by
 * DepoGroupUtil.GetRanorexParent, and stores each parent-to-child link as an edge in a Strauch
 * graph. From walks upward once and collects candidate top elements on the way. It then fixes
 * Bottom and picks Top from those candidates by comparing the window handles of their presentation
 * sources. Bottom and Top are each set only once, and Bottom must be set first because choosing
 * Top reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Plugin.Wpf.Core.Collections;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Base;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined
{
    internal sealed class WpfSimpleStrauch : IStrauch<DependencyObject>
    {
        internal const string TopIsNotAnAncestor = "top is not an ancestor of bottom";
        /// <summary>
        /// Passed to every parent and child lookup, so the upward walk and the downward walk in
        /// ToString follow the same tree.
        /// </summary>
        private readonly bool includeContentPresenter;

        public DependencyObject Bottom { get; private set; }

        public DependencyObject Top { get; private set; }

        private readonly Strauch<DependencyObject> elementStrauch = new Strauch<DependencyObject>();


        private WpfSimpleStrauch(bool includeContentPresenter)
        {
            this.includeContentPresenter = includeContentPresenter;
        }

        public static IStrauch<DependencyObject> From(DependencyObject bottom, bool includeContentPresenter)
        {
            if (bottom == null) throw new ArgumentNullException("bottom");

            var result = new WpfSimpleStrauch(includeContentPresenter);
            // With a null top, the equality check inside the walk never matches a non-null
            // element, so candidates come only from visual roots met on the way up.
            var candidateTops = result.AddSelfAndAncestors(bottom, null);

            // An element with no parent gets no edge, so it is added here as a lone node;
            // otherwise SetBottom would reject it.
            if (!result.Contains(bottom))
            {
                result.elementStrauch.AddNode(bottom);
            }

            // This order is required: GetContainingTop compares each candidate's handle against
            // Bottom.
            result.SetBottom(bottom);
            result.SetTop(result.GetContainingTop(candidateTops));
            return result;
        }

        public override string ToString()
        {
            var result = new StringBuilder();
            result.Append("[");
            var current = Top;
            while (current != null)
            {
                result.AppendFormat("'{0}'", current);
                // Takes the one child that is in the graph. SingleOrDefault throws if two children
                // are in it, and the walk ends when none is.
                current = DepoGroupUtil.GetCurrentChildren(current, includeContentPresenter).SingleOrDefault(x => elementStrauch.Contains(x));
                if (current != null)
                {
                    result.Append(", ");
                }
            }

            result.Append("]");
            return result.ToString();
        }

        public IEnumerable<DependencyObject> GetAllNodes()
        {
            return elementStrauch.GetNodes();
        }

        public bool Contains(DependencyObject value)
        {
            return elementStrauch.Contains(value);
        }
        public void SetBottom(DependencyObject bottom)
        {
            // Bottom and Top are write-once, and each must already be a node of the graph.
            if (Bottom != null) throw new InvalidOperationException("cannot reset bottom");
            if (bottom == null) throw new ArgumentNullException("bottom");
            if (!Contains(bottom)) throw new ArgumentOutOfRangeException("bottom");
            Bottom = bottom;
        }

        public void SetTop(DependencyObject top)
        {
            if (Top != null) throw new InvalidOperationException("cannot reset top");
            if (top == null) throw new ArgumentNullException("top");
            if (!Contains(top)) throw new ArgumentOutOfRangeException("top");

            Top = top;
        }

        public void AddParent(DependencyObject start, DependencyObject parent)
        {
            elementStrauch.AddEdge(parent, start);
        }

        private static bool IsTopWindow(DependencyObject depo)
        {
            // PopupRoot is recognised by its full type name rather than by a type test.
            return depo is Window || depo.GetType().FullName == "System.Windows.Controls.Primitives.PopupRoot";
        }

        private static IntPtr? GetContainingHandle(DependencyObject depo)
        {
            // Returns the handle of the element's presentation source when that source implements
            // IWin32Window, as HwndSource does; otherwise it returns null.
            var hostedWindow = PresentationSource.FromDependencyObject(depo) as IWin32Window;
            if (hostedWindow == null) return null;
            return hostedWindow.Handle;
        }

        private DependencyObject GetContainingTop(HashSet<DependencyObject> topCandidates)
        {
            DependencyObject topElement = null;

            // Example: a bottom element inside a popup may yield both a PopupRoot and a Window as
            // candidates. The candidate whose handle equals bottom's handle wins, and two null
            // handles also count as equal. If no candidate matches, the first one in set
            // enumeration order is used.
            if (topCandidates.Count > 1)
            {
                var bottomHandle = GetContainingHandle(Bottom);
                foreach (var candidate in topCandidates)
                {
                    var candidateHandle = GetContainingHandle(candidate);
                    if (candidateHandle == bottomHandle)
                    {
                        topElement = candidate;
                        break;
                    }
                }

                topElement = topElement ?? topCandidates.First();
            }
            else if (topCandidates.Count == 1)
            {
                topElement = topCandidates.First();
            }
            else
            {
                throw new ArgumentException("No top level objects have been supplied.", "topCandidates");
            }

            return topElement;
        }

        private HashSet<DependencyObject> AddSelfAndAncestors(DependencyObject bottom, DependencyObject top)
        {
            var current = bottom;
            var returnSet = new HashSet<DependencyObject>();
            while (current != null)
            {
                if (current == top)
                {
                    returnSet.Add(current);
                }

                DependencyObject lastVisualTop;
                current = AddEdgesAndReturnParent(current, out lastVisualTop);
                if (lastVisualTop != null)
                {
                    returnSet.Add(lastVisualTop);
                }
            }

            // Ensures that From always passes at least one candidate, so the empty-set exception
            // below is not reached from there.
            if (returnSet.Count == 0)
            {
                returnSet.Add(bottom);
            }

            return returnSet;
        }

        /// <summary>
        /// Records the parent-to-child edge. A null return ends the walk in AddSelfAndAncestors.
        /// </summary>
        private DependencyObject AddEdgesAndReturnParent(DependencyObject current, out DependencyObject lastVisualTop)
        {
            lastVisualTop = null;
            var parent = DepoGroupUtil.GetRanorexParent(current, includeContentPresenter);
            if (parent == null)
            {
                return null;
            }

            AddParent(current, parent);

            // A visual parent becomes a top candidate if it is a Window or PopupRoot, even when
            // the walk goes on above it, or if nothing lies above it.
            if (VisualHelper.IsVisual(parent) && (IsTopWindow(parent) || DepoGroupUtil.GetRanorexParent(parent, includeContentPresenter) == null))
            {
                lastVisualTop = parent;
            }

            return parent;
        }
    }
}
