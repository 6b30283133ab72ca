using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core.WinApi
{
    /// <summary>
    /// Calls on the Windows common controls by their window messages.
    /// </summary>
    internal static class CommonControls
    {
        private const uint BM_CLICK = 0x00F5;
        private const uint LB_GETITEMRECT = 0x0198;
        private const int LB_ERR = -1;

        /// <summary>Presses the button window as a click would.</summary>
        public static void PressButton(IntPtr hwnd)
        {
            Win32.SendMessage(hwnd, BM_CLICK, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>Gets the rectangle of a list box item, relative to the list box's client area.</summary>
        public static bool GetListBoxItemRect(IntPtr hwnd, int index, out Rectangle rect)
        {
            rect = Rectangle.Empty;
            var buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(RECT)));
            try
            {
                if (Win32.SendMessage(hwnd, LB_GETITEMRECT, new IntPtr(index), buffer).ToInt32() == LB_ERR)
                    return false;
                var r = (RECT)Marshal.PtrToStructure(buffer, typeof(RECT));
                rect = Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
                return true;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
