using System;
using System.Runtime.InteropServices;

namespace TestExecMonitor
{
    /// <summary>
    /// Win32 helpers that change a window's extended style.
    /// </summary>
    static class WindowsServices
    {
        private const int WS_EX_TRANSPARENT = 0x00000020;

        private const int GWL_EXSTYLE = (-20);

        /// <summary>
        /// Ensures that the window handled by the given handle cannot receive focus.
        /// </summary>
        /// <param name="hwnd">handle to window</param>
        public static void SetWindowExTransparent(IntPtr hwnd)
        {
            var extendedStyle = GetWindowLong(hwnd, GWL_EXSTYLE);

            const int WS_EX_NOACTIVATE = 0x08000000;

            // ORs into the current style so existing extended bits stay set. The transparent bit
            // makes mouse clicks fall through to the windows below.
            SetWindowLong(hwnd, GWL_EXSTYLE, extendedStyle | WS_EX_TRANSPARENT | WS_EX_NOACTIVATE);
        }

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);
    }
}
