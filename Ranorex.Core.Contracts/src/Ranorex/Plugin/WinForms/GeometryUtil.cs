using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace Ranorex.Plugin.WinForms
{
	/// <summary>
	/// Scroll offsets are deltas from the current view, so subtracting one from the item's location
	/// gives where the item would end up.
	/// </summary>
	internal static class GeometryUtil
	{
		/// <summary>
		/// Calculates a relative point in pixels to scroll a contained rectangle into the rectangle of the
		/// containing object.  The calculation will favor the newly displayed area's being as close as possible
		/// to the top-left point, that is, the returned point will contain the lowest absolute coordinates closest
		/// to (0,0).
		/// </summary>
		/// <param name="item">
		/// The rectangle of the item to be displayed.  This is in
		/// absolute coordinates (not relative) or screen coordinates.
		/// </param>
		/// <returns>
		/// A point containing the X and Y pixel delta from the current view to the new view.  This is returned in
		/// absolute coordinates. </returns>
		public static Point CalculateEnsureVisibleScrollPixels(Rectangle item)
		{
			// Passing true means that when no offset fits the whole item, the offset showing the
			// largest part is returned rather than no scroll.
			return CalculateEnsureVisibleScrollPixelsOnScreen(item, true);
		}

		/// <summary>
		/// Calculates a relative point in pixels to scroll a contained rectangle into the rectangle of the
		/// containing object.
		/// </summary>
		/// <remarks>
		/// The calculation will favor the newly displayed area's being as close as possible
		/// to the top-left point, that is, the returned point will contain the lowest absolute coordinates closest
		/// to (0,0).
		/// </remarks>
		/// <param name="container">The rectangle that contains all items to be displayed.  This is in
		/// absolute coordinates (not relative) or screen coordinates.</param>
		/// <param name="item">The rectangle of the item to be displayed.  This is in
		/// absolute coordinates (not relative) or screen coordinates.</param>
		/// <returns>
		/// A point containing the X and Y pixel delta from the current view to the new view.  This is returned
		/// in absolute coordinates.
		/// </returns>
		public static Point CalculateEnsureVisibleScrollPixels(Rectangle container, Rectangle item)
		{
			// favoring top left unless the item wouldn't be in view
			return CalculateEnsureVisibleScrollPixels(container, item, true);
		}

		/// <summary>
		/// Calculates a relative point in pixels to scroll a contained rectangle into the rectangle of the
		/// containing object.  The calculation will favor the newly displayed area be as close as possible to
		/// the top-left point, that is, the returned point will contain the lowest absolute coordinates closest
		/// to (0,0).
		/// </summary>
		/// <param name="container">The rectangle that contains all items to be displayed.  This is in
		/// absolute coordinates (not relative) or screen coordinates.</param>
		/// <param name="item">The rectangle of the item to be displayed.  This is in
		/// absolute coordinates (not relative) or screen coordinates.</param>
		/// <param name="favorTopLeft">If true, favor showing the item in the top left.  In other words, when it
		/// is impossible to show the whole items rectangle, then show the top-left portion of the item.  
		/// when set to false, will show as much of the item as possible, even showing the bottom-right corner of the
		/// item and none of the top-left corner.</param>
		/// <returns>
		/// A point containing the X and Y pixel delta from the current view to the new view.  This is returned in
		/// absolute coordinates.</returns>
		public static Point CalculateEnsureVisibleScrollPixels(Rectangle container, Rectangle item,
		                                                       bool favorTopLeft)
		{
			Point ret = Point.Empty;

			// Each axis is handled alone, so an item can be shifted on X while Y stays 0.
			ret.X = CalculateScrollPixels(item.Left, item.Width, container.Left, container.Width, favorTopLeft);
			ret.Y = CalculateScrollPixels(item.Top, item.Height, container.Top, container.Height, favorTopLeft);
			return ret;
		}

		/// <summary>
		/// When maximizeVisibleArea is false, only an offset that makes the whole item visible is
		/// returned; otherwise Point.Empty.
		/// </summary>
		internal static Point CalculateEnsureVisibleScrollPixelsOnScreen(Rectangle item, bool maximizeVisibleArea)
		{
			// An empty screen list yields no candidates, so the method returns Point.Empty.
			var screens = Screen.AllScreens;

			// nothing needs to be moved
			if (ScreensWorkingAreaContains(item, screens))
				return Point.Empty;

			var candidates = new List<Point>();

			// collect candidate scroll offsets for each screen's working area
			foreach (var screen in screens)
			{
				var workingArea = screen.WorkingArea;
				// Passing false lets an item larger than the working area show its bottom-right
				// part, which makes more candidates.
				var preferredMovement = CalculateEnsureVisibleScrollPixels(workingArea, item, false);
				// scroll item horizontally, vertically or both
				AddIfNotContains(candidates, new Point(preferredMovement.X, 0));
				// Duplicates are skipped so the same offset is not tested twice, for example when
				// one axis already needs no scroll.
				AddIfNotContains(candidates, new Point(0, preferredMovement.Y));
				AddIfNotContains(candidates, preferredMovement);
				// scroll item to top left of current working area
				AddIfNotContains(candidates, new Point(item.Left - workingArea.Left, item.Top - workingArea.Top));
				// scroll item to top right of current working area
				AddIfNotContains(candidates, new Point(item.Right - workingArea.Right, item.Top - workingArea.Top));
				// scroll item to bottom left of current working area
				AddIfNotContains(candidates, new Point(item.Left - workingArea.Left, item.Bottom - workingArea.Bottom));
				// scroll item to bottom right of current working area
				AddIfNotContains(candidates,
				                 new Point(item.Right - workingArea.Right, item.Bottom - workingArea.Bottom));
			}

			// prefer the smallest scroll distances
			candidates.Sort(
				(Point p1, Point p2) =>
				{
					// Distance is the sum of the absolute deltas, so (3, -4) costs 7. Among equal
					// costs, order is not guaranteed because List.Sort is unstable.
					int p1t = Math.Abs(p1.X) + Math.Abs(p1.Y);
					int p2t = Math.Abs(p2.X) + Math.Abs(p2.Y);
					return p1t.CompareTo(p2t);
				});

			// the whole area of the item
			long acceptableArea = item.Width * item.Height;

			// default point
			var best = Point.Empty;

			// get the area that was visible before
			long bestArea = ContainedScreensWorkingArea(item, screens);
			// for each possibility
			foreach (var c in candidates)
			{
				// get the area that would be visible after the possible scroll
				var candidateArea = ContainedScreensWorkingArea(new Rectangle(item.Location - (Size) c, item.Size),
				                                                 screens);
				// when the scroll makes the whole item visible, return without further testing
				if (candidateArea >= acceptableArea)
				{
					// Candidates are sorted, so the first one that shows the whole item is the one
					// with the shortest distance.
					return c;
				}

				// remember the candidate with the largest visible area
				if (candidateArea > bestArea)
				{
					// Only a strictly larger area replaces best, so the shortest candidate wins
					// ties and a candidate no better than the current view is never chosen.
					best = c;
					bestArea = candidateArea;
				}
			}

			// if caller does not want to maximize the visible area, do not scroll
			if (!maximizeVisibleArea)
			{
				// Scrolling only part of the item into view is rejected here, even if best would
				// improve the visible area.
				return Point.Empty;
			}

			// else, return the point with the maximum visible area
			return best;
		}

		/// <summary>
		/// An inner rectangle larger than outer gives a point above or left of outer. Odd
		/// differences round toward zero, so 101 - 50 gives 25.
		/// </summary>
		internal static Point CenterRectInRect(Rectangle outer, Rectangle inner)
		{
			return new Point(outer.X + ((outer.Width - inner.Width) / 2), outer.Y + ((outer.Height - inner.Height) / 2));
		}

		/// <summary>
		/// A positive result moves the view toward higher coordinates. Example: item 150..170 in
		/// container 0..100 gives 70, so the item ends at 100.
		/// </summary>
		private static int CalculateScrollPixels(int itemX, int itemLength, int containerX, int containerLength,
		                                         bool favorX)
		{
			int itemEnd = itemX + itemLength;
			int containerEnd = containerX + containerLength;
			// amount of pixels of the item that would be visible
			int visibleItemPart = Math.Max(0, Math.Min(itemEnd, containerEnd) - Math.Max(itemX, containerX));

			int delta = 0;
			// if part of the item is not visible
			if (visibleItemPart < itemLength)
			{
				// if item would be shown at least partly after scrolling or if X was favoured
				if (favorX || visibleItemPart < containerLength)
				{
					// if item smaller than container - make sure whole item could be displayed
					if (itemLength < containerLength)
					{
						// assuming item is out of bounds to the left
						delta = itemX - containerX;
						// if not
						if (delta > 0)
						{
							// adjust
							delta = itemEnd - containerEnd;
						}
					}
					else // item is larger than container
					{
						delta = itemEnd - containerEnd;
						// This is a non-short-circuit OR, but both operands are plain values, so
						// it acts like a logical OR. With favorX the item's start edge is always
						// aligned to the container's start.
						if (delta > 0 | favorX)
						{
							// adjust
							delta = itemX - containerX;
						}
					}
				}
			}

			return delta;
		}

		private static bool ScreensWorkingAreaContains(Rectangle rect, IEnumerable<Screen> screens)
		{
			// Overlapping working areas are counted twice, so this can report containment when
			// part of the item lies off all screens.
			return ContainedScreensWorkingArea(rect, screens) >= rect.Width * rect.Height;
		}

		private static long ContainedScreensWorkingArea(Rectangle rect, IEnumerable<Screen> screens)
		{
			long area = 0;
			foreach (var screen in screens)
			{
				var workingArea = screen.WorkingArea;
				workingArea.Intersect(rect);
				// After Intersect, a rectangle with no overlap is empty and adds 0. The int
				// product is computed before it widens to long.
				area += workingArea.Width * workingArea.Height;
			}

			return area;
		}

		private static void AddIfNotContains(IList<Point> list, Point item)
		{
			if (!list.Contains(item))
				list.Add(item);
		}
	}
}
