/*
 * Answers visual questions about a single WPF dependency object: whether it is a visual, whether
 * it is visible, its client and screen rectangles, and how to bring it into view. Visibility
 * combines the element's own IsVisible with a check against the viewport of its nearest
 * ScrollViewer. The screen rectangle is built from the client rectangle. BringIntoView walks the
 * chain from LineageToRoot, starting at the root and ending at the object, and opens tabs, tree
 * items, expanders, list boxes and selectors along the way. Instance is a stateless singleton that
 * LineageToRoot also uses to detect visuals.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Classical;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
    internal sealed class DepoVisualOperator : IVisualOperator
    {
        public static readonly IVisualOperator Instance = new DepoVisualOperator();

        public bool IsVisual(DependencyObject depo)
        {
            return depo.IsVisual();
        }

        // Either true, false or null if not a visual
        public bool? IsVisible(DependencyObject depo)
        {
            if (depo is UIElement element) {
                // IsVisibleInScrollableArea returns null when no UIElement is found, and != false
                // counts that as visible, so only a confirmed scroll-out hides the element.
                return element.IsVisible && IsVisibleInScrollableArea(element) != false;
            }
            if (depo is UIElement3D element3D) {
                return element3D.IsVisible && IsVisibleInScrollableArea(element3D) != false;
            }
            if (depo is Visual visual) {
                return IsVisibleInScrollableArea(visual) != false;
            }
            return null;
        }

        public bool IsVisible2D(DependencyObject depo)
        {
            // A Visual never gets null from IsVisible, and any non-visual yields false.
            return depo is Visual visual && IsVisible(visual).GetValueOrDefault();
        }

        // Returns null for non-visuals, an empty rectangle for item not rendered
        public Rect? GetClientRectangle(DependencyObject depo)
        {
            if (!(depo is Visual visual)) return null;
            var frameworkElement = visual as FrameworkElement;
            // A non-FrameworkElement visual gets a zero-size Rect at the origin, which is not
            // equal to Rect.Empty, so it is returned as is.
            var rectangle = frameworkElement == null ? new Rect() : new Rect(frameworkElement.RenderSize);
            return rectangle == Rect.Empty ? VisualTreeHelper.GetDescendantBounds(visual) : rectangle;
        }

        // Returns null for non-visuals, an empty rectangle for item not rendered
        public Rect? GetScreenRectangle(DependencyObject depo)
        {
            var rect = GetClientRectangle(depo);
            // Null (non-visual) and empty rectangles pass through unchanged, so reaching the cast
            // below implies depo is a Visual.
            if (rect == null || rect.Value == Rect.Empty) return rect;
            var visual = (Visual)depo;
            // PointToScreen throws for a visual with no presentation source, so such visuals yield
            // null instead.
            if (PresentationSource.FromVisual(visual) == null) return null;
            // Only two corners are mapped. With no transform, a 100x40 client rect whose origin
            // maps to screen (500,300) becomes (500,300,100,40).
            return new Rect(visual.PointToScreen(rect.Value.TopLeft), visual.PointToScreen(rect.Value.BottomRight));
        }

        // Performs actions to make the child visible
        public void BringIntoView(DependencyObject depo)
        {
            // Reversed so that index 0 is the topmost ancestor and the last index is depo itself,
            // which lets each container be opened before its descendants are handled.
            var lineages = LineageToRoot(depo).Reverse().ToArray();
            for (int i = 0, len = lineages.Length; i < len; i++) {
                var visual = lineages[i];
                LogicalTreeHelper.BringIntoView(visual);
                if (visual is TabItem tabItem) {
                    tabItem.IsSelected = true;
                } else if (i != len - 1 && visual is TreeViewItem treeViewItem) {
                    // If depo sits directly in the item's template Grid, or an ItemsPresenter
                    // there shares depo's DataContext, the item is left untouched; otherwise it is
                    // selected and expanded.
                    bool hasContent = true;
                    if (VisualTreeHelper.GetChild(visual, 0) is Grid grid) {
                        foreach (var child in grid.Children) {
                            if (child.Equals(depo)) {
                                hasContent = false;
                            }
                            if (child is ItemsPresenter presenter && depo is FrameworkElement frameworkElement && presenter.DataContext != null && presenter.DataContext.Equals(frameworkElement.DataContext)) {
                                hasContent = false;
                            }
                        }
                    }
                    if (hasContent) {
                        treeViewItem.IsSelected = true;
                        treeViewItem.IsExpanded = true;
                    }
                } else if (i != len - 1 && visual is Expander expander) {
                    expander.IsExpanded = true;
                }
                // A ListBoxItem is scrolled into view by its nearest ListBox ancestor, found by
                // searching toward the root. The continue then skips the selector step for this
                // element.
                if (i != 0 && visual is ListBoxItem listBoxItem) {
                    bool foundListBox = false;
                    for (int j = i - 1; j >= 0; j--)
                        if (lineages[j] is ListBox parentList) {
                            parentList.ScrollIntoView(listBoxItem);
                            foundListBox = true;
                            break;
                        }
                    if (foundListBox) // continue to the next visual
                        continue;
                }
                // A selector that is neither root nor target selects the first deeper lineage
                // element found in its Items. For example, if lineages[4] is at index 3 of a
                // ComboBox's Items, SelectedIndex becomes 3.
                if (i != 0 && visual is Selector selector && i < lineages.Length - 1) {
                    for (int j = i + 1; j < lineages.Length; j++) {
                        int index = selector.Items.IndexOf(lineages[j]);
                        if (index > -1) {
                            selector.SelectedIndex = index;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first ScrollViewer ancestor is checked. The element's bounds are transformed
        /// into that viewer's coordinates: in a viewer 200 high, an element whose top lands at
        /// y=250 has an empty intersection and returns false.
        /// </summary>
        private static bool? IsVisibleInScrollableArea(DependencyObject containedObject)
        {
            var elementOrAncestor = containedObject as UIElement ??
                                    containedObject.GetAncestors().OfType<UIElement>().FirstOrDefault();
            if (elementOrAncestor == null) return null;
            foreach (var scrollViewer in elementOrAncestor.GetVisualAncestors().OfType<ScrollViewer>().Take(1)) {
                var transform = elementOrAncestor.TransformToAncestor(scrollViewer);
                var rect = transform.TransformBounds(new Rect(new Point(), elementOrAncestor.RenderSize));
                if (Rect.Intersect(new Rect(new Point(), scrollViewer.RenderSize), rect) == Rect.Empty)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Yields depo and then climbs alternately, first through the visual lineage and then
        /// through the logical lineage. The logical climb stops at the first visual parent so that
        /// the next visual climb resumes from it. Each lineage drops its first entry, and the loop
        /// ends after a pass that finds neither parent.
        /// </summary>
        private static IEnumerable<DependencyObject> LineageToRoot(DependencyObject depo)
        {
            if (depo != null)
                yield return depo;
            bool foundVisualParent;
            bool foundLogicalParent;
            do {
                foundVisualParent = false;
                foreach (var parent in depo.GetVisualLineage().Skip(1)) {
                    foundVisualParent = true;
                    yield return parent;
                    depo = parent;
                }
                foundLogicalParent = false;
                foreach (var parent in depo.GetLogicalLineage().Skip(1)) {
                    foundLogicalParent = true;
                    yield return parent;
                    depo = parent;
                    if (Instance.IsVisual(depo)) break;
                }
            } while (foundVisualParent || foundLogicalParent);
        }
    }
}
