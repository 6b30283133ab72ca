using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Extension point for deciding when and <see cref="DependencyObject"/> corresponds to a visual we can work with
    /// </summary>
    internal sealed class DepoVisualOperator : IVisualOperator
    {

        /// <summary>
        /// Singleton access.
        /// </summary>
        public static readonly IVisualOperator Instance = new DepoVisualOperator();

        /// <summary>
        /// Returns true for visuals that are within a tree.
        /// </summary>
        /// <param name="depo">To be tested</param>
        /// <returns>If the <see cref="DependencyObject"/> has a tree structure. Its type does not need to be a <see cref="Visual"/>!</returns>
        public bool IsVisual(DependencyObject depo)
        {
            // Type does not decide this; a non-Visual object that sits in a tree can still count
            // as visual.
            return VisualHelper.IsVisual(depo);
        }

        /// <summary>
        /// Implements a definition of visibility for <see cref="UIElement"/> and <see cref="Visual"/>.
        /// </summary>
        /// <param name="depo">May be any <see cref="DependencyObject"/></param>
        /// <returns>Null iff <paramref name="depo"/> is not a <see cref="UIElement"/> or <see cref="Visual"/>, not visible otherwise</returns>
        public Nullable<bool> IsVisible(DependencyObject depo)
        {
            //CAUTION: Do not use VisualTreeHelper.GetOffset or VisualTreeHelper.GetContentBounds!

            UIElement uiElement = depo as UIElement;
            // The scrollable-area check only rejects on an explicit false; a null result, meaning
            // no UI element ancestor was found, keeps the element visible.
            if (uiElement != null)
                return uiElement.IsVisible 
                    && IsVisibleInScrollableArea(uiElement) != false; //not full visibility here
            UIElement3D uiElement3D = depo as UIElement3D;
            if (uiElement3D != null)
                return uiElement3D.IsVisible 
                    && IsVisibleInScrollableArea(uiElement3D) != false; //not full visibility here

            // Plain visuals have no IsVisible property, so only the scroll-area clipping decides
            // for them.
            Visual visual = depo as Visual;
            if (visual != null)
                return IsVisibleInScrollableArea(visual) != false; //not full visibility here

            // Null signals that visibility is undefined for this object, which is distinct from
            // false.
            return null;
        }
        
        /// <summary>
        /// A item can be <see cref="IsVisual(DependencyObject)"/>, without being visible on screen.
        /// This method tells you is it is also visible on screen.
        /// </summary>
        /// <param name="x">To be tested, null not allowed.</param>
        /// <returns>True iff x is a <see cref="Visual"/> and otherwise visible.</returns>
        public bool IsVisible2D(DependencyObject x)
        {
            // The Visual check must come first, because the rectangle and scrolling methods below
            // cast to Visual.
            return x is Visual //required by various other calls within this class!
                && IsVisible(x) == true; //not full visibility here
        }

        /// <summary>
        /// WPF size query method.
        /// </summary>
        public Nullable<Rect> GetClientRectangle(DependencyObject depo)
        {
            Visual visual = depo as Visual;
            if (visual == null)
                return null;

            FrameworkElement fe = visual as FrameworkElement;
            // An element of zero render size yields a zero-size rectangle, not Rect.Empty, so the
            // fallback below runs only for non-FrameworkElements.
            Rect rendered = fe == null ? Rect.Empty : new Rect(fe.RenderSize);
            if (rendered == Rect.Empty)
                rendered = VisualTreeHelper.GetDescendantBounds(visual);
            return rendered;
        }

        /// <summary>
        /// WPF position query method.
        /// </summary>
        public Nullable<Rect> GetScreenRectangle(DependencyObject depo)
        {
            Nullable<Rect> rect = GetClientRectangle(depo);
            if (rect != null)
            {
                Rect rectangle = rect.Value;
                // An empty rectangle is returned unchanged and no screen mapping is attempted.
                if (rectangle != Rect.Empty)
                {
                    // This cast holds because GetClientRectangle returns a value only for a
                    // Visual.
                    Visual visual = (Visual)depo;
                    // PointToScreen throws when the visual is not connected to a presentation
                    // source, so a detached visual yields null instead.
                    if (PresentationSource.FromVisual(visual) == null)
                        return null;
                    // Mapping both corners separately gives a rectangle in screen pixels; a 100x20
                    // element at screen (300,200) becomes (300,200)-(400,220).
                    rect = new Rect(
                        visual.PointToScreen(rectangle.TopLeft),
                        visual.PointToScreen(rectangle.BottomRight));
                }
            }
            return rect;
        }

        /// <summary>
        /// Reveals a <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="depo">To be revealed.</param>
        /// <returns>Best effort if the <see cref="DependencyObject"/> is displayable or a <see cref="Visual"/>.</returns>
        public void BringIntoView(DependencyObject depo)
        {
            //hierarchic part
            DependencyObject[] lineage = LineageToRoot(depo).Reverse().ToArray();
            // The lineage is reversed so that it runs from the root down to the target; each
            // ancestor is revealed before its child.
            for (int i = 0, n = lineage.Length; i < n; i++)
            {
                DependencyObject item = lineage[i];

                //visible part
                LogicalTreeHelper.BringIntoView(item);

                //selected item should also become user selected

                TabItem tabItem = item as TabItem;
                if (tabItem != null)
                    tabItem.IsSelected = true;
                else
                {
                    // Tree items and expanders are expanded only when they are ancestors; the
                    // target itself is left collapsed.
                    if (i != n - 1)
                    {
                        //selected item should also become user selected with early expand
                        TreeViewItem viewItem = item as TreeViewItem;
                        if (viewItem != null)
                        {
                            viewItem.IsSelected = true;
                            viewItem.IsExpanded = true;
                            continue;
                        }

                        Expander expander = item as Expander;
                        if (expander != null)
                        {
                            expander.IsExpanded = true;
                            continue;
                        }
                    }

                    // The root has no parent to scroll or select within, so it is skipped.
                    if (i != 0)
                    {
                        //scroll pieces into view

                        ListBoxItem lbi = item as ListBoxItem;
                        if (lbi != null)
                        {
                            bool scrolled = false;
                            // The nearest ListBox ancestor is searched upward, because containers
                            // usually sit between it and the item.
                            for (int parentIdx = i - 1; parentIdx >= 0; parentIdx--)
                            {
                                ListBox lb = lineage[parentIdx] as ListBox;
                                if (lb != null)
                                {
                                    lb.ScrollIntoView(lbi);
                                    scrolled = true;
                                    break;
                                }
                            }
                            if (scrolled)
                                continue;
                        }

                        Selector selector = item as Selector;
                        // The first later item in the lineage that this selector contains becomes
                        // its selection, for example a ComboBox item.
                        if (selector != null && i < lineage.Length - 1)
                            //dialog equivalent would be promoting the next item into the combo
                            for (int childIdx = i + 1; childIdx < lineage.Length; childIdx++)
                            {
                                int index = selector.Items.IndexOf(lineage[childIdx]);
                                if (index > -1)
                                {
                                    selector.SelectedIndex = index;
                                    break;
                                }
                            }
                    }
                }
            }
        }

        private static Nullable<bool> IsVisibleInScrollableArea(DependencyObject containedObject)
        {
            //currently the Ranorex definition of visibility

            UIElement uiElement = containedObject as UIElement;
            // Content elements or 3D visuals are judged by their nearest UIElement ancestor.
            if (uiElement == null)
            {
                //find first ui element
                uiElement = WpfTwoColorStrauch.GetAncestors(containedObject)
                    .OfType<UIElement>().FirstOrDefault();
                if (uiElement == null)
                    return null;
            }

            //nearest ScrollViewer will kill visibility
            foreach (ScrollViewer scrollarea in uiElement.GetVisualAncestors().OfType<ScrollViewer>().Take(1))
            {
                // Only the nearest ScrollViewer is checked, so clipping by outer scroll areas is
                // not detected.
                Rect rect = uiElement.TransformToAncestor(scrollarea).TransformBounds(
                        new Rect(new Point(0, 0), uiElement.RenderSize));
                // Partial overlap counts as visible; only a complete miss of the viewport returns
                // false.
                if (Rect.Intersect(new Rect(new Point(0, 0), scrollarea.RenderSize), rect) == Rect.Empty)
                    return false;
            }
            return true;
        }
        
        private static IEnumerable<DependencyObject> LineageToRoot(DependencyObject depo)
        {
            // The start object itself is yielded first, and is omitted when it is null.
            if (depo != null)
                yield return depo;

            bool exhausted = false;
            // The walk alternates between visual and logical parents, so it crosses borders such
            // as popups and content elements.
            while (!exhausted)
            {
                //visual ancestors first
                bool visualFound = false;
                foreach (DependencyObject ancestor in VisualHelper.GetVisualLineage(depo).Skip(1))
                {
                    visualFound = true;
                    yield return ancestor;
                    depo = ancestor;
                }

                //then logical ancestors until one is visual again
                bool logicalFound = false;
                foreach (DependencyObject ancestor in LogicalHelper.GetLogicalLineage(depo).Skip(1))
                {
                    logicalFound = true;
                    yield return ancestor;
                    depo = ancestor;
                    // The logical walk stops at the first visual ancestor, so the next round
                    // resumes along the visual tree.
                    if (Instance.IsVisual(depo))
                        break;
                }

                // The loop ends only when a full round moves neither visually nor logically.
                exhausted = !visualFound && !logicalFound;
            }
        }
    } 
}
