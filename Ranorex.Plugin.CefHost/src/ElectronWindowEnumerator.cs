/*
 * Collects a process's visible, unowned top-level windows with their screen rectangles. It walks
 * every top-level window with EnumWindows and keeps those that pass all filters, in enumeration
 * order.
 */
namespace Ranorex.Plugin.CefHost
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using Ranorex.Libs.WinApi;

	internal static class ElectronWindowEnumerator
	{
		internal static IReadOnlyList<(IntPtr HWnd, Rectangle ScreenRect)> GetTopLevelWindows(int processId)
		{
			List<(IntPtr HWnd, Rectangle ScreenRect)> result = new List<(IntPtr HWnd, Rectangle ScreenRect)>();
			SearchData search = new SearchData();
			// The callback ignores the SearchData argument and always returns true, so enumeration
			// never stops early.
			NativeMethods.EnumWindows(
				(nint hWnd, ref SearchData _) =>
				{
					CollectIfOwnedByProcessAndVisible(hWnd, processId, result);
					return true;
				},
				ref search);

			return result;
		}

		private static void CollectIfOwnedByProcessAndVisible(
				IntPtr hWnd,
				int processId,
				List<(IntPtr HWnd, Rectangle ScreenRect)> result)
		{
			uint windowPid;
			NativeMethods.GetWindowThreadProcessId(hWnd, out windowPid);
			if (windowPid != processId)
			{
				return;
			}

			if (!NativeMethods.IsWindowVisible(hWnd))
			{
				return;
			}

			// Windows that have an owner, such as dialogs or tool windows, are skipped so that
			// only main frames remain.
			if (NativeMethods.GetWindow(hWnd, GetWindow_Cmd.GW_OWNER) != IntPtr.Zero)
			{
				return;
			}

			RECT rect;
			// A window whose rectangle cannot be read is skipped instead of being added with a
			// zero rectangle.
			if (!NativeMethods.GetWindowRect(hWnd, out rect))
			{
				return;
			}

			result.Add((hWnd, Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom)));
		}
	}
}
