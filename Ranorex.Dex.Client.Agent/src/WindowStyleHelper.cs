/*
 * Wraps one WPF window's native handle to change its Win32 styles and topmost state, and to test
 * whether it is really in front. The handle is captured once in the constructor, so the window
 * must already have its native window when the helper is created. The style changes go through
 * NativeStyles, and the foreground test falls back to the z-order obstruction check there.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Ranorex.Common.Validation;

namespace Ranorex.Dex.Client.Agent
{
    internal sealed class WindowStyleHelper
    {
        private readonly Window window;
        private readonly IntPtr windowHandle;

        internal IntPtr WindowHandle => this.windowHandle;

        /// <summary>
        /// WindowInteropHelper.Handle is zero until the window's native window exists, for example
        /// before it has been shown. That case throws instead of keeping a zero handle.
        /// </summary>
        public WindowStyleHelper(Window w)
        {
            window = w.CheckNotNull(nameof(w));
            windowHandle = new WindowInteropHelper(w).Handle;
            if (windowHandle == IntPtr.Zero)
                throw new InvalidOperationException("The window has not yet been completely initialized");
        }

        public bool IsVisible
        {
            get
            {
                // The window counts as visible only when both Win32 and WPF report it visible.
                return NativeMethods.IsWindowVisible(this.windowHandle) && this.window.IsVisible;
            }
        }

        public void DisableMinimizeButton()
        {
            // Clears the WS_GROUP bit through a read-modify-write of the style word and leaves
            // every other style bit as it was.
            NativeStyles.UnsetStyles(this.windowHandle, NativeMethods.WindowStyles.WS_GROUP);
        }

        /// <summary>
        /// Changes both the WS_EX_TOPMOST bit and the z-order through SetWindowPos. The move and
        /// resize flags make the zero position and size arguments ignored, so only the z-order and
        /// visibility change.
        /// </summary>
        public void SetTopmost(bool value)
        {
            if (value)
            {
                NativeStyles.SetExtendedStyles(this.windowHandle, NativeMethods.WindowStylesExtended.WS_EX_TOPMOST);
                NativeMethods.SetWindowPos(this.windowHandle, NativeMethods.HWND.TopMost, 0, 0, 0, 0, NativeMethods.SetWindowPosFlags.IgnoreMove | NativeMethods.SetWindowPosFlags.IgnoreResize | NativeMethods.SetWindowPosFlags.ShowWindow);
            }
            else
            {
                NativeStyles.UnsetExtendedStyles(this.windowHandle, NativeMethods.WindowStylesExtended.WS_EX_TOPMOST);
                NativeMethods.SetWindowPos(this.windowHandle, NativeMethods.HWND.NoTopMost, 0, 0, 0, 0, NativeMethods.SetWindowPosFlags.IgnoreMove | NativeMethods.SetWindowPosFlags.IgnoreResize | NativeMethods.SetWindowPosFlags.ShowWindow);
            }
        }


        public void SetForegroundWindow()
        {
            NativeMethods.SetForegroundWindow(this.windowHandle);
        }

        /// <summary>
        /// A visible window counts as being in the foreground when it is the active window. It also
        /// counts when no other process's visible window above it in z-order covers more than 20x20
        /// px of it. If its rectangle cannot be read, the result is false.
        /// </summary>
        public bool IsWindowInForeground()
        {
            if (!this.IsVisible)
            {
                return false;
            }
            if (NativeMethods.GetForegroundWindow() == this.WindowHandle)
            {
                return true;
            }
            var fgTarget = ObstructionTarget.From(this.WindowHandle);
            if (!fgTarget.HasValue)
            {
                return false;
            }
            return !NativeStyles.RootWindow.IsObstructing(fgTarget.Value);
        }
    }
}
