using System;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
	/// <summary>
	/// Static class to access the test execution popup window from code.
	/// </summary>
	public static class ProgressForm
	{
		/// <summary>
		/// Each setter blocks the caller for this many milliseconds after changing a value, so a
		/// call like SetBounds costs 200 ms even when nothing changes visibly.
		/// </summary>
		internal static readonly int RefreshUIDelayMs = 200;

		internal static double Opacity { get; private set; } = 1;
		/// <summary>
		/// Last opacity set through SetOpacity, kept apart from Opacity so Show can restore it
		/// after Hide has set Opacity to 0.
		/// </summary>
		private static double previousOpacity = 1;

		internal static double PositionX { get; private set; }
		internal static double PositionY { get; private set; }
		internal static double Width { get; private set; }
		internal static double Height { get; private set; }
		internal static bool BoundsSet { get; private set; } = false;
		
		
		/// <summary>
		/// Sets the position and size of the popup window.
		/// </summary>
		/// <param name="x">Horizontal position of the window in % from the left edge of the screen.</param>
		/// <param name="y">Vertical position of the window in % from the bottom edge of the screen.</param>
		/// <param name="width">Width of the window in % of the screen width.</param>
		/// <param name="height">Height of the window in % of the screen height.</param>
		public static void SetBounds(int x, int y, int width, int height)
		{
			// Only negative values are rejected; there is no upper limit, so a value above 100 is
			// stored as given.
			if (x < 0) throw new ArgumentException("Value must be grater then or equal to zero.", nameof(x));
			if (y < 0) throw new ArgumentException("Value must be grater then or equal to zero.", nameof(y));
			if (width < 0) throw new ArgumentException("Value must be grater then or equal to zero.", nameof(width));
			if (height < 0) throw new ArgumentException("Value must be grater then or equal to zero.", nameof(height));

			// Stays true from the first successful call on, even if later values are all zero.
			BoundsSet = true;

			PositionX = x;
			PositionY = y;
			Width = width;
			Height = height;
			Core.Util.SafeThreadSleep(RefreshUIDelayMs);
		}

		/// <summary>
		/// Sets the opaqueness of the popup window.
		/// </summary>
		/// <param name="percent">The opacitiy of the popup window in %.</param>
		public static void SetOpacity(int percent)
		{
			// Percent is scaled and clamped to 0..1: 45 gives 0.45, 150 gives 1, -20 gives 0. Both
			// fields change, so a later Show restores this value.
			Opacity = previousOpacity = Math.Min(1, Math.Max(0, (double)percent / 100));
			Core.Util.SafeThreadSleep(RefreshUIDelayMs);
		}

		/// <summary>
		/// Shows the popup window.
		/// </summary>
		public static void Show()
		{
			// With no visible opacity to restore (after SetOpacity(0) or Hide on an already hidden
			// window), Show falls back to fully opaque.
			if (previousOpacity == 0) previousOpacity = 1;
			// Nothing to change, so return without the delay.
			if (Opacity == previousOpacity) return;

			Opacity = previousOpacity;
			Core.Util.SafeThreadSleep(RefreshUIDelayMs);
		}

		/// <summary>
		/// Hide the test execution popup window if it is currently visible.
		/// </summary>
		public static void Hide()
		{
			// Hiding an already hidden window clears the remembered value, so the next Show goes
			// to 1 instead of back to 0.
			if (Opacity == 0)
			{
				previousOpacity = 0;
				return;
			}

			Opacity = 0;
			Core.Util.SafeThreadSleep(RefreshUIDelayMs);
		}
	}
}
