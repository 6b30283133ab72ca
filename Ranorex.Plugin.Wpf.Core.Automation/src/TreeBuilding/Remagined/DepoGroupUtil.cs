using System;
using System.Linq;
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Strategies;
using Ranorex.Plugin.Wpf.Core.TreeBuilding.Base;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined
{
    static class DepoGroupUtil
    {
        /// <summary>
        /// Retrieves the children of a DependencyObject as it appears, including virtualized children.
        /// </summary>
        public static DependencyObject[] GetChildren(IVirtualizedElementRealizer realizer, DependencyObject current, Boolean includeContentPresenter)
        {
            // Virtualized items are realized first so the enumeration below also sees children
            // that were not yet generated.
            realizer.UpdateVirtualization(current);
            return GetCurrentChildren(current, includeContentPresenter);
        }

        /// <summary>
        /// Retrieves the children of a DependencyObject as is, excluding virtualized children.
        /// </summary>
        public static DependencyObject[] GetCurrentChildren(DependencyObject current, Boolean includeContentPresenter)
        {
            IChildrenEnumerator childrenEnumerator = DepoStrategySelection.GetChildrenEnumerator(current);

            // Make sure to select the child or its child-branch, that isn't from a different
            // PresentationSource. That in particular helps to get the popup content correctly,
            // as the popup root element and popup content will be distincted.
            return childrenEnumerator.GetVisualChildren(current)
                        .Where(x => IsVisualChildEligible(x, includeContentPresenter))
                        .Concat(childrenEnumerator.GetLogicalChildren(current)
                        .Where(x => IsLogicalChildEligible(x, includeContentPresenter)))
                        .Distinct()
                        .ToArray();
        }

        /// <summary>
        /// Retrieves the parent of a DependencyObject, preferring non-visual parent-child relationships.
        /// </summary>
        public static DependencyObject GetRanorexParent(DependencyObject bottom, Boolean includeContentPresenter)
        {
            // The logical parent wins only when the element would not already be listed as a
            // visual child, so walking up mirrors the child rules in GetCurrentChildren.
            DependencyObject logicalParent = LogicalHelper.TryGetParent(bottom);

            return logicalParent != null && IsLogicalChildEligible(bottom, includeContentPresenter)
                ? logicalParent
                : VisualHelper.TryGetParent(bottom);
        }

        /// <remarks>
        /// A visual child is kept if it has no logical parent, if its logical and visual parents
        /// belong to different PresentationSources, or if its visual parent is a ContentPresenter
        /// and content presenters are to be included.
        /// </remarks>
        static Boolean IsVisualChildEligible(DependencyObject bottom, Boolean includeContentPresenter)
        {
            DependencyObject logicalParent = LogicalHelper.TryGetParent(bottom);

            if (logicalParent == null)
            {
                return true;
            }

            DependencyObject visualParent = VisualHelper.TryGetParent(bottom);

            // When both parents are the same object the logical branch already yields this child,
            // so the visual branch drops it to avoid listing it twice.
            if (logicalParent == visualParent)
            {
                return false;
            }

            PresentationSource logicalParentSource = PresentationSource.FromDependencyObject(logicalParent);
            PresentationSource visualParentSource = PresentationSource.FromDependencyObject(visualParent);

            // Different sources mark a popup boundary; keeping the visual child here lets popup
            // content appear under the element that shows it.
            if (logicalParentSource != visualParentSource)
            {
                return true;
            }

            // The type is matched by full name, so subclasses of ContentPresenter do not count
            // here.
            if (visualParent.DependencyObjectType.SystemType.FullName == "System.Windows.Controls.ContentPresenter" && includeContentPresenter)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is the complement of the visual rule for elements that have a visual parent, so
        /// each child is taken from exactly one branch; an element with no visual parent is always
        /// taken logically.
        /// </summary>
        static Boolean IsLogicalChildEligible(DependencyObject bottom, Boolean includeContentPresenter)
        {
            return VisualHelper.TryGetParent(bottom) == null || IsVisualChildEligible(bottom, includeContentPresenter) != true;
        }
    }
}
