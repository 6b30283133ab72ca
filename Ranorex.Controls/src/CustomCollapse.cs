/*
 * Shrinks a WPF window from the top by a fixed amount and restores it, storing the collapsed flag
 * in UI config under one key. Collapse moves Top down by reduceOnCollapse and lowers Height by the
 * same amount, with a floor of 0. Reset restores the remembered top and the starting height. Every
 * change saves the flag, and SetLocation moves the window and then reapplies a saved collapsed
 * state.
 */
using System;
using System.Drawing;
using System.Windows;
using Ranorex.Core.Config;
using Point = System.Drawing.Point;

namespace Ranorex.Controls
{
	internal class CustomCollapse
	{
		private const int WinFormsToWpfWindowCorrection = 0;
		private readonly Window w;
		private readonly int startHeight;
		private readonly int reduceOnCollapse;
		private int startTop;
		private static readonly string StoreKey = "RecordingToolWindowCollapse";

		public bool IsCollapsed { get; private set; }

		public CustomCollapse(Window w, int height, int reduceOnCollapse)
		{
			this.w = w;
			startTop = (int)w.Top;
			startHeight = height;
			this.reduceOnCollapse = reduceOnCollapse;
		}

		public void Collapse()
		{
			// A top of 0 counts as not yet known, so the window's current top is used.
			if(startTop == 0)
			{
				startTop = (int)w.Top;
			}
			w.Top = startTop + reduceOnCollapse;
			w.Height = Math.Max(startHeight - reduceOnCollapse, 0);
			IsCollapsed = true;
			SaveState();
		}

		public void Toggle()
		{
			if(IsCollapsed)
			{
				Reset();
			}
			else
			{
				Collapse();
			}
		}

		public void Reset()
		{
			w.Top = startTop;
			w.Height = startHeight;
			IsCollapsed = false;
			SaveState();
		}

		internal Point GetLocation()
		{
			// Reports the expanded top. For example, Top 130 with reduceOnCollapse 30 gives 100.
			return new Point((int)w.Left, IsCollapsed ? (int)w.Top - reduceOnCollapse : (int)w.Top);
		}

		internal void SetLocation(Point value)
		{
			w.Left = value.X;
			w.Top = value.Y;
			// The new top becomes the expanded position that Reset returns to.
			startTop = (int)w.Top;
			if(LoadState())
			{
				Collapse();
			}
		}

		private bool LoadState()
		{
			return UIConfig.Instance.Load(StoreKey, IsCollapsed);
		}

		private void SaveState()
		{
			UIConfig.Instance.Save(StoreKey, IsCollapsed);
		}
	}
}
