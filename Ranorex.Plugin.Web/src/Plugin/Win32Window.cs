/*
 * Static checks that decide whether a window is a visible, non-popup window matching one of
 * several class names or process names. Both checks also require WS_VISIBLE on the window, its
 * parent and its root window.
 */
using System;
using System.Linq;
using Ranorex.Core.WinApi;
using Ranorex.Libs.WinApi;

namespace Ranorex.Plugin
{
	public static class Win32Window
	{
		public static bool MatchesAnyClassName(IntPtr hwnd, params string[] targetClasses)
		{
			var className = Win32Flavor.GetClassName(hwnd);
			// The class name must equal one of the targets exactly, so matching is case-sensitive.
			// With no targets the result is false.
			return 
				targetClasses.Any(c => className == c)
				&& HasStyle(hwnd, WindowStyles.WS_VISIBLE)
				&& !HasStyle(hwnd, WindowStyles.WS_POPUP)
				&& HasStyle(Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetParent), WindowStyles.WS_VISIBLE)
				&& HasStyle(Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetRoot), WindowStyles.WS_VISIBLE);
		}

		public static bool MatchesEndingRootWindowText(IntPtr hwnd, params string[] targetProcessNames)
		{
			// A null or blank process name is rejected before any style is checked.
			var procName = Win32Flavor.instance.GetProcessName(hwnd);
			if (string.IsNullOrWhiteSpace(procName))
			{
				return false;
			}
			return
				targetProcessNames.Any(t => procName.Equals(t))
				&& HasStyle(hwnd, WindowStyles.WS_VISIBLE)
				&& !HasStyle(hwnd, WindowStyles.WS_POPUP)
				&& HasStyle(Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetParent), WindowStyles.WS_VISIBLE)
				&& HasStyle(Win32.GetAncestor(hwnd, Win32.GetAncestorFlag.GetRoot), WindowStyles.WS_VISIBLE);
		}

		private static bool HasStyle(IntPtr hwnd, WindowStyles flag)
		{
			// True when any bit of the flag is set in the window style.
			return ((Win32.GetWindowStyle(hwnd) & flag) != 0);
		}
		
	}
}
