/*
 * Scrolls to a given scroll bar value by moving the nearest enclosing ScrollViewer to the
 * proportional offset and then setting the bar's own Value. It returns null when the element is
 * not a ScrollBar or no ScrollViewer encloses it, so callers can try another approach.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ranorex.Core;
using Ranorex.Core.Contracts;
using Ranorex.Plugin.Wpf.Core.Tools.Base;

namespace Ranorex.Plugin.Wpf.Core.Tools.StrategyTools
{
	internal static class WpfDirtyScrolling
	{
		public static Res<Unit, WpfError> TryScrollScrollBar(DependencyObject depo, double value)
		{
			if (!(depo is ScrollBar scrollBar)) {
				return null;
			}

			// An out-of-range value throws instead of returning an error result.
			if (value < scrollBar.Minimum || scrollBar.Maximum < value) {
				throw new ArgumentOutOfRangeException("value");
			}

			var result = VisualHelper.GetVisualLineage(depo)
				.Skip(1)
				.FirstOrDefault(x => x is ScrollViewer);

			if (result == null) {
				return null;
			}

			var viewer = (ScrollViewer)result;
			// Example: Minimum 0, Maximum 200 and value 50 give 0.25; with ScrollableHeight 800
			// the vertical offset becomes 200. A zero range yields 0 instead of dividing by zero.
			var percent = scrollBar.Maximum > scrollBar.Minimum
				? (value - scrollBar.Minimum) / (scrollBar.Maximum - scrollBar.Minimum)
				: 0;
			var scrollDistance = (scrollBar.Orientation == Orientation.Horizontal
							     ? viewer.ScrollableWidth
							     : viewer.ScrollableHeight) * percent;

			if (scrollBar.Orientation == Orientation.Horizontal) {
				viewer.ScrollToHorizontalOffset(scrollDistance);
			} else {
				viewer.ScrollToVerticalOffset(scrollDistance);
			}

			scrollBar.Value = value;

			return WpfResult.Nil();
		}
	}
}
