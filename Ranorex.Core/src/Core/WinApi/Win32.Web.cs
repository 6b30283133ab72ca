using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core.WinApi
{
    /// <summary>
    /// Window, focus and message functions the web plug-ins use.
    /// </summary>
    internal static partial class Win32
    {
        /// <summary>The visible window style, as <see cref="GetWindowStyle"/> reports it.</summary>
        public const WindowStyles WS_VISIBLE = WindowStyles.WS_VISIBLE;

        /// <summary>The pop-up window style.</summary>
        public const WindowStyles WS_POPUP = WindowStyles.WS_POPUP;

        /// <summary>The styles of a pop-up window with border and window menu.</summary>
        public const WindowStyles WS_POPUPWINDOW = WindowStyles.WS_POPUPWINDOW;

        /// <summary>The extended style of windows painted after their siblings (hit tests pass through).</summary>
        public const WindowStylesEx WS_EX_TRANSPARENT = WindowStylesEx.WS_EX_TRANSPARENT;

        /// <summary>The disabled window style.</summary>
        public const WindowStyles WS_DISABLED = WindowStyles.WS_DISABLED;

        /// <summary>The extended style of windows that do not become active when clicked.</summary>
        public const WindowStylesEx WS_EX_NOACTIVATE = WindowStylesEx.WS_EX_NOACTIVATE;

        /// <summary>Flags of <see cref="SendMessageWithTimeout"/>.</summary>
        [Flags]
        public enum SendMessageTimeoutFuFlags : uint
        {
            SmtoNormal = 0x0,
            SmtoBlock = 0x1,
            SmtoAbortIfHung = 0x2,
            SMTO_NOTIMEOUTIFNOTHUNG = 0x8
        }

        /// <summary>The relation asked for by <see cref="GetWindow"/>.</summary>
        public enum GetWindowCommand : uint
        {
            GetFirst = 0,
            GetLast = 1,
            GetNext = 2,
            GetPrevious = 3,
            GetOwner = 4,
            GetChild = 5,
            GwHwndFirst = GetFirst,
            GwHwndLast = GetLast,
            GwHwndNext = GetNext,
            GwHwndPrev = GetPrevious,
            GwOwner = GetOwner,
            GwChild = GetChild
        }

        /// <summary>Called for each child window with the caller's state; returning false stops the enumeration.</summary>
        public delegate bool EnumWindowsProc(IntPtr hwnd, object state);

        public static WindowStylesEx GetWindowExtendedStyle(IntPtr hwnd)
        {
            return NativeUtilityMethods.GetWindowExtendedStyle(hwnd);
        }

        public static int GetCurrentProcessId()
        {
            return Process.GetCurrentProcess().Id;
        }

        public static IntPtr WindowFromPoint(Point point, IntPtr hwnd, bool withWorkaround)
        {
            return NativeUtilityMethods.WindowFromPoint(point, hwnd, withWorkaround);
        }

        /// <summary>The window at the screen point, when it is <paramref name="parent"/> or one of its descendants; else zero.</summary>
        public static IntPtr WindowFromPointEx(Point point, IntPtr parent)
        {
            var hwnd = WebNativeMethods.WindowFromPoint(point);
            for (var cur = hwnd; cur != IntPtr.Zero; cur = GetAncestor(cur, GetAncestorFlag.GetParent))
            {
                if (cur == parent)
                    return hwnd;
            }
            return IntPtr.Zero;
        }

        /// <summary>The deepest visible descendant of <paramref name="parent"/> that holds the screen point, or zero.</summary>
        public static IntPtr DeepestDescendantFromPoint(Point point, IntPtr parent)
        {
            var result = IntPtr.Zero;
            var cur = ChildWindowFromPoint(parent, point);
            while (cur != IntPtr.Zero && cur != parent && cur != result)
            {
                result = cur;
                cur = ChildWindowFromPoint(cur, point);
            }
            return result;
        }

        public static IntPtr GetFocus()
        {
            return WebNativeMethods.GetFocus();
        }

        public static IntPtr SetFocus(IntPtr hwnd)
        {
            return WebNativeMethods.SetFocus(hwnd);
        }

        public static IntPtr GetWindow(IntPtr hwnd, GetWindowCommand command)
        {
            return NativeMethods.GetWindow(hwnd, (GetWindow_Cmd)command);
        }

        public static bool EnumChildWindows(IntPtr parent, EnumWindowsProc callback, object state)
        {
            NativeMethods.EnumWindowProc proc = (hwnd, lParam) => callback(hwnd, state);
            var result = NativeMethods.EnumChildWindows(parent, proc, IntPtr.Zero);
            GC.KeepAlive(proc);
            return result;
        }

        public static bool GetClientRect(IntPtr hwnd, out Rectangle rect)
        {
            RECT r;
            var ok = GetClientRect(hwnd, out r);
            rect = ok ? Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom) : Rectangle.Empty;
            return ok;
        }

        public static uint RegisterWindowMessage(string message)
        {
            return WebNativeMethods.RegisterWindowMessage(message);
        }

        public static bool SendMessageWithTimeout(IntPtr hwnd, uint message, IntPtr wParam, IntPtr lParam,
            SendMessageTimeoutFuFlags flags, int timeout, out IntPtr result)
        {
            return NativeMethods.SendMessageTimeout(hwnd, message, wParam, lParam, (SendMessageTimeoutFlags)flags, (uint)timeout, out result) != IntPtr.Zero;
        }

        public static object ObjectFromLresult(IntPtr lResult, ref Guid riid, IntPtr wParam)
        {
            object result;
            var hr = WebNativeMethods.ObjectFromLresult(lResult, ref riid, wParam, out result);
            return hr == 0 ? result : null;
        }

        private static class WebNativeMethods
        {
            [DllImport("user32.dll")]
            public static extern IntPtr WindowFromPoint(Point point);

            [DllImport("user32.dll")]
            public static extern IntPtr GetFocus();

            [DllImport("user32.dll")]
            public static extern IntPtr SetFocus(IntPtr hwnd);

            [DllImport("user32.dll", CharSet = CharSet.Unicode)]
            public static extern uint RegisterWindowMessage(string message);

            [DllImport("oleacc.dll")]
            public static extern int ObjectFromLresult(IntPtr lResult, [In] ref Guid riid, IntPtr wParam,
                [MarshalAs(UnmanagedType.Interface)] out object result);
        }
    }
}
