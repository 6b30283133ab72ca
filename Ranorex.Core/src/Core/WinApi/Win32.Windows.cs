/*
 * Wraps user32 window functions for the window tree (desktop, ancestors, children), window state,
 * texts, dialog IDs, hit testing, messages and placement. Most members forward either to the
 * shared native library or to the private user32 imports declared at the end of the file.
 * GetChildWindows walks the child list through GetWindow. ChildWindowFromPoint turns a screen
 * point into client coordinates before the hit test, and DeepestDescendantFromPoint builds on it.
 * The members hold no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core.WinApi
{
    /// <summary>
    /// Window functions the plug-ins use (the native window tree, its state and its texts).
    /// </summary>
    internal static partial class Win32
    {
        /// <summary>The relation asked for by <see cref="GetAncestor"/>.</summary>
        public enum GetAncestorFlag
        {
            /// <summary>
            /// The values are cast straight to the library's GetAncestorFlags; the GA_ names and
            /// Root are aliases with the same numbers, so for example Root and GetRoot ask for the
            /// same ancestor.
            /// </summary>
            GetParent = 1,
            GetRoot = 2,
            GetRootOwner = 3,
            GA_PARENT = GetParent,
            GA_ROOT = GetRoot,
            GA_ROOTOWNER = GetRootOwner,
            Root = GetRoot
        }

        public static IntPtr GetDesktopWindow()
        {
            return NativeMethods.GetDesktopWindow();
        }

        public static bool IsWindow(IntPtr hWnd)
        {
            return NativeMethods.IsWindow(hWnd);
        }

        public static bool IsWindowVisible(IntPtr hWnd)
        {
            return NativeMethods.IsWindowVisible(hWnd);
        }

        public static bool IsIconic(IntPtr hWnd)
        {
            return NativeMethods.IsIconic(hWnd);
        }

        public static IntPtr GetAncestor(IntPtr hWnd, GetAncestorFlag flag)
        {
            return NativeMethods.GetAncestor(hWnd, (GetAncestorFlags)flag);
        }

        public static IntPtr FindWindow(string className, string windowName)
        {
            return FindWindowNative(className, windowName);
        }

        /// <summary>Returns the direct children of the window (the top-level windows for the desktop), in Z order.</summary>
        public static IList<IntPtr> GetChildWindows(IntPtr hWnd)
        {
            var result = new List<IntPtr>();
            // The first child comes from GW_CHILD and each later one from GW_HWNDNEXT of the
            // previous child, until a zero handle ends the walk; a window without children yields
            // an empty list.
            for (var child = NativeMethods.GetWindow(hWnd, GetWindow_Cmd.GW_CHILD);
                 child != IntPtr.Zero;
                 child = NativeMethods.GetWindow(child, GetWindow_Cmd.GW_HWNDNEXT))
            {
                result.Add(child);
            }
            return result;
        }

        public static string GetWindowText(IntPtr hWnd)
        {
            // A length of zero or less, for an empty text or a failed query, returns an empty
            // string without reading the text.
            var length = GetWindowTextLength(hWnd);
            if (length <= 0)
                return string.Empty;
            // One extra character leaves room for the terminating null, so a 5-character title
            // needs capacity 6; the capacity is also passed as the limit, so a title that grew
            // since the length query is cut off.
            var text = new StringBuilder(length + 1);
            GetWindowTextNative(hWnd, text, text.Capacity);
            return text.ToString();
        }

        public static bool SetWindowText(IntPtr hWnd, string text)
        {
            return SetWindowTextNative(hWnd, text);
        }

        public static int GetDlgCtrlID(IntPtr hWnd)
        {
            return GetDlgCtrlIDNative(hWnd);
        }

        public static bool IsWindowEnabled(IntPtr hWnd)
        {
            return IsWindowEnabledNative(hWnd);
        }

        public static IntPtr ChildWindowFromPoint(IntPtr parent, Point screenPoint)
        {
            // ChildWindowFromPointEx expects coordinates relative to the parent's client area, so
            // the screen point is converted first. Invisible and transparent children are skipped.
            // The call returns the parent itself when the point hits no such child, which is the
            // stop condition of DeepestDescendantFromPoint.
            var clientPoint = screenPoint;
            NativeMethods.ScreenToClient(parent, ref clientPoint);
            return NativeMethods.ChildWindowFromPointEx(parent, clientPoint,
                WindowFromPointFlags.CWP_SKIPINVISIBLE | WindowFromPointFlags.CWP_SKIPTRANSPARENT);
        }

        /// <summary>Sets the height of the selection field of a combo box.</summary>
        public static void SetComboboxHeight(IntPtr comboBoxHandle, int height)
        {
            const uint CB_SETITEMHEIGHT = 0x0153;
            // A wParam of -1 targets the selection field rather than the list items, and the
            // message's result is not checked.
            SendMessage(comboBoxHandle, CB_SETITEMHEIGHT, new IntPtr(-1), new IntPtr(height));
        }

        public static IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            return SendMessageNative(hWnd, msg, wParam, lParam);
        }

        public static bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            return PostMessageNative(hWnd, msg, wParam, lParam);
        }

        /// <summary>
        /// The int is passed to the native call unchecked, as a ShowWindowCommands value; the
        /// overload below lets callers name SW_RESTORE instead.
        /// </summary>
        public static bool ShowWindow(IntPtr hWnd, int command)
        {
            return NativeMethods.ShowWindow(hWnd, (ShowWindowCommands)command);
        }

        public enum ShowWindowCommand
        {
            SW_RESTORE = 9
        }

        public static bool ShowWindow(IntPtr hWnd, ShowWindowCommand command)
        {
            return ShowWindow(hWnd, (int)command);
        }

        public static bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height)
        {
            // SWP_NOZORDER makes the call ignore the zero insert-after handle, and SWP_NOACTIVATE
            // leaves activation as it is, so only position and size change.
            return NativeMethods.SetWindowPos(hWnd, IntPtr.Zero, x, y, width, height,
                (Ranorex.Libs.WinApi.SetWindowPosFlags)(SWP_NOZORDER | SWP_NOACTIVATE));
        }

        /// <summary>
        /// These have the same values as the SetWindowPosFlags members of the same names, so either
        /// spelling yields the same bits.
        /// </summary>
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_NOACTIVATE = 0x0010;

        /// <summary>
        /// The W entry points with Unicode marshalling keep titles and class names outside the ANSI
        /// code page intact.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindowW", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindowNative(string className, string windowName);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextLengthW")]
        private static extern int GetWindowTextLength(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextW", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextNative(IntPtr hWnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", EntryPoint = "SetWindowTextW", CharSet = CharSet.Unicode)]
        private static extern bool SetWindowTextNative(IntPtr hWnd, string text);

        [DllImport("user32.dll", EntryPoint = "GetDlgCtrlID")]
        private static extern int GetDlgCtrlIDNative(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "IsWindowEnabled")]
        private static extern bool IsWindowEnabledNative(IntPtr hWnd);

        /// <summary>
        /// SendMessage waits until the target window's thread has handled the message, while
        /// PostMessage returns as soon as the message is queued.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        private static extern IntPtr SendMessageNative(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessageW")]
        private static extern bool PostMessageNative(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
