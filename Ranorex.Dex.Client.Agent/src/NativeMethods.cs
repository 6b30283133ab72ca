/*
 * Declares the user32 calls and constants that read and change window styles, walk windows in
 * z-order, query bounds, and move windows in or out of the topmost band. GetWindowLongPtr and
 * SetWindowLongPtr pick the 64-bit or 32-bit export by pointer size, and RECT converts native
 * bounds to a WPF Rect.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Ranorex.Dex.Client.Agent
{
    /// <summary>
    /// The user32 window functions used for the window styles and the foreground check.
    /// </summary>
    internal static class NativeMethods
    {
        internal enum GetWindowCmd : uint
        {
            /// <summary>
            /// With GetTopWindow, this steps from one window to the next lower one in z-order.
            /// </summary>
            GW_HWNDNEXT = 2
        }

        internal enum WindowLong
        {
            /// <summary>
            /// Win32 indices for the style and extended style values.
            /// </summary>
            Style = -16,
            ExtendedStyle = -20
        }

        [Flags]
        internal enum WindowStyles : uint
        {
            WS_GROUP = 0x00020000
        }

        [Flags]
        internal enum WindowStylesExtended : uint
        {
            /// <summary>
            /// Set in the extended style while the window is topmost.
            /// </summary>
            WS_EX_TOPMOST = 0x00000008
        }

        [Flags]
        internal enum SetWindowPosFlags : uint
        {
            /// <summary>
            /// With IgnoreResize and IgnoreMove set, SetWindowPos changes only the z-order and
            /// ignores the position and size arguments.
            /// </summary>
            IgnoreResize = 0x0001,
            IgnoreMove = 0x0002,
            ShowWindow = 0x0040
        }

        internal static class HWND
        {
            /// <summary>
            /// Special insert-after handles: -1 places the window in the topmost band, and -2
            /// places it just below that band.
            /// </summary>
            public static readonly IntPtr TopMost = new IntPtr(-1);
            public static readonly IntPtr NoTopMost = new IntPtr(-2);
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public Rect ToWpfRect()
            {
                // Turns edges into a size; for example, Left 10 and Right 110 give width 100.
                return new Rect(Left, Top, Right - Left, Bottom - Top);
            }
        }

        [DllImport("user32.dll")]
        internal static extern IntPtr GetTopWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetWindow(IntPtr hWnd, GetWindowCmd cmd);

        /// <summary>
        /// Returns the thread id and writes the process id to the out argument.
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        internal static IntPtr GetWindowLongPtr(IntPtr hWnd, WindowLong index)
        {
            // A 32-bit user32 exports no GetWindowLongPtr, so pointer size picks the export; the
            // 32-bit result is widened into an IntPtr.
            return IntPtr.Size == 8 ? GetWindowLongPtr64(hWnd, index) : new IntPtr(GetWindowLong32(hWnd, index));
        }

        internal static IntPtr SetWindowLongPtr(IntPtr hWnd, WindowLong index, IntPtr value)
        {
            // In a 32-bit process IntPtr is 32 bits, so ToInt32 loses nothing.
            return IntPtr.Size == 8 ? SetWindowLongPtr64(hWnd, index, value) : new IntPtr(SetWindowLong32(hWnd, index, value.ToInt32()));
        }

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr")]
        private static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, WindowLong index);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong32(IntPtr hWnd, WindowLong index);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, WindowLong index, IntPtr value);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern int SetWindowLong32(IntPtr hWnd, WindowLong index, int value);
    }
}
