/*
 * Reads and restores a window's size, position and show state through the Win32 GetWindowPlacement
 * and SetWindowPlacement calls. Extension methods let callers pass a WPF Window instead of a
 * native handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Ranorex.Tools.Services
{
    /// <summary>
    /// Persist dialog sizes over restarts.
    /// <see href="https://stackoverflow.com/a/7925568">StackOverflow post.</see>
    /// </summary>
    internal static class WindowPlacement
    {
        /// <summary>
        /// Win32 show-state values used to tell a minimized placement from a normal one.
        /// </summary>
        private const int SwShownormal = 1;
        private const int SwShowminimized = 2;

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WindowPlacementStruct lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WindowPlacementStruct lpwndpl);

        public static void SetPlacement(IntPtr windowHandle, WindowPlacementStruct placement)
        {
            // A placement saved while minimized is restored as normal, so the window does not
            // reopen minimized. Every other show state passes through unchanged.
            placement.showCmd = (placement.showCmd == SwShowminimized ? SwShownormal : placement.showCmd);

            SetWindowPlacement(windowHandle, ref placement);
        }

        public static WindowPlacementStruct GetPlacement(IntPtr windowHandle)
        {
            WindowPlacementStruct placement;
            GetWindowPlacement(windowHandle, out placement);

            return placement;
        }
    }

    internal static class WindowPlacementExtensions
    {
        public static void SetPlacement(this Window window, WindowPlacementStruct placement)
        {
            // WindowInteropHelper.Handle is zero until the native window exists, so call this once
            // the window has been created, for example from SourceInitialized.
            WindowPlacement.SetPlacement(new WindowInteropHelper(window).Handle, placement);
        }

        public static WindowPlacementStruct GetPlacement(this Window window)
        {
            return WindowPlacement.GetPlacement(new WindowInteropHelper(window).Handle);
        }
    }
}
