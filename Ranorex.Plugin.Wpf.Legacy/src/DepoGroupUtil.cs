using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Plugin.Wpf.Hierarchy;

namespace Ranorex.Plugin.Wpf
{
	/// <summary>
	/// DepoGroupUtil
	/// </summary>
	static internal class DepoGroupUtil
	{
		
		/// <summary>
		/// Returns the children of the <paramref name="current"/> DependencyObject depending the VirtualizationMode
		/// </summary>
		/// <param name="realizer"></param>
		/// <param name="current"></param>
		/// <param name="includeContentPresenter"></param>
		/// <returns></returns>
		static public DependencyObject[] GetChildren(IVirtualizedElementRealizer realizer, DependencyObject current, bool includeContentPresenter)
		{
			// Realize virtualized items first so the children read below include elements that
			// would otherwise not exist yet.
			realizer.UpdateVirtualization(current);
			return GetCurrentChildren(current, includeContentPresenter);
		}
		
		/// <summary>
		/// Returns the children of the <paramref name="current"/> DependencyObject
		/// </summary>
		/// <param name="current"></param>
		/// <param name="includeContentPresenter"></param>
		/// <returns></returns>
		static public DependencyObject[] GetCurrentChildren(DependencyObject current, bool includeContentPresenter)
		{
			var enumerator = DepoStrategySelection.GetChildrenEnumerator(current);

			var visual				= enumerator.GetVisualChildren(current);
			var logical				= enumerator.GetLogicalChildren(current).Where(x => IsLogicalChildEligible(x, includeContentPresenter));
			var visualEligible		= visual.Where(x => IsVisualChildEligible(x, includeContentPresenter));
			// An element can be both an eligible visual and an eligible logical child, so
			// duplicates are possible here until the Distinct call at the end.
			var unique				= visualEligible.Concat(logical);

			//get visual children which are neither eligible visual nor eligible logical children
			var leftOverVisual = visual.Except(unique);

			List<DependencyObject> leftOvers = new List<DependencyObject>();
			foreach (var orphan in leftOverVisual)
			{
				var orphanParent = LogicalHelper.TryGetParent(orphan);
				var orphanParentChildren = DepoStrategySelection.GetChildrenEnumerator(orphanParent).GetLogicalChildren(orphanParent);
				// Only orphans that their logical parent will not list are kept here, so that no
				// element ends up under two parents.
				if (!orphanParentChildren.Contains(orphan))
				{
					leftOvers.Add(orphan);
					// The flag makes GetRanorexParent return the visual parent for this element,
					// matching where it is listed here.
					orphan.SetValue(DepoHelper.RxLeftOverVisual, true);
				}
			}
			unique = unique.Concat(leftOvers);
			
			// Distinct removes elements that came from both the visual and logical sets, keeping
			// first-seen order.
			return unique.Distinct().ToArray();
		}
		
		/// <summary>
		/// Returns the Ranorex parent of the <paramref name="bottom"/> depending the TreeStrategy
		/// </summary>
		/// <param name="bottom"></param>
		/// <param name="includeContentPresenter"></param>
		/// <returns></returns>
		static public DependencyObject GetRanorexParent(DependencyObject bottom, bool includeContentPresenter)
		{
			// Left-over visuals are always placed under their visual parent, whatever their
			// logical parent is.
			if(bottom.GetValue(DepoHelper.RxLeftOverVisual) as bool? == true)
			{
				return VisualHelper.TryGetParent(bottom);
			}
			
			DependencyObject logicalParent	= LogicalHelper.TryGetParent(bottom);

			//stop if no parent or ContentPresenter is found
			if(logicalParent != null && IsLogicalChildEligible(bottom, includeContentPresenter))
			{
				return logicalParent;
			}
			return VisualHelper.TryGetParent(bottom);
		}
		
		static private bool IsVisualChildEligible(DependencyObject bottom, bool includeContentPresenter)
		{
			DependencyObject logicalParent 	= LogicalHelper.TryGetParent(bottom);
			//if logical parent is null, we are on the toplevel
			if (logicalParent == null)
				return true;
			
			DependencyObject visualParent 	= VisualHelper.TryGetParent( bottom );
			// The same parent in both trees is covered by the logical path; returning false avoids
			// listing the element twice.
			if(logicalParent == visualParent)
				return false;
			
			PresentationSource logicalSource	= PresentationSource.FromDependencyObject(logicalParent);
			PresentationSource visualSource 	= PresentationSource.FromDependencyObject(visualParent);
			
			//i.e. if visual parent is a popup
			if(logicalSource != visualSource)
				return true;
			
			//Content Presenter are found in the visual tree for the CLR types EditableContentControl and ContentControl
			if (visualParent.DependencyObjectType.SystemType.FullName == "System.Windows.Controls.ContentPresenter" && includeContentPresenter)
				return true;

			return false;
		}
		
		static private bool IsLogicalChildEligible(DependencyObject bottom, bool includeContentPresenter)
		{
			// With no visual parent the element can only be reached through the logical tree.
			if(VisualHelper.TryGetParent(bottom) == null)
				return true;
			
			return !IsVisualChildEligible(bottom, includeContentPresenter);
		}
	}
}
