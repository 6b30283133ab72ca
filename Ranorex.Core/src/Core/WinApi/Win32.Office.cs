/*
 * Wraps SetWindowPos of the shared native library, casting its flags by value, and converts
 * typographic points to pixels using the screen's horizontal DPI.
 */
using System;
using System.Drawing;

namespace Ranorex.Core.WinApi
{
    internal static partial class Win32
    {
        /// <summary>The SetWindowPos flags (SWP_*).</summary>
        [Flags]
        public enum SetWindowPosFlags : uint
        {
            SWP_NOMOVE = 0x0002,
            SWP_NOZORDER = 0x0004,
            SWP_NOACTIVATE = 0x0010,
            SWP_NOOWNERZORDER = 0x0200,
            SWP_NOSENDCHANGING = 0x0400
        }

        public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags)
        {
            return Ranorex.Libs.WinApi.NativeMethods.SetWindowPos(hWnd, hWndInsertAfter, x, y, cx, cy,
                (Ranorex.Libs.WinApi.SetWindowPosFlags)flags);
        }

        /// <summary>Converts typographic points (1/72 inch) to pixels of the screen's resolution.</summary>
        public static int PointsToPixels(float points)
        {
            // A zero handle gives a Graphics for the screen; for example, 12 points at 96 DPI give
            // 12 * 96 / 72 = 16 pixels.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                return (int)Math.Round(points * graphics.DpiX / 72f);
        }
    }
}
