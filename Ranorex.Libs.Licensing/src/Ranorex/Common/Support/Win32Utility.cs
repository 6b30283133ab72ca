using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ranorex.Common.Support
{
    /// <summary>
    /// Native helpers for Windows Forms controls.
    /// </summary>
    internal static class Win32Utility
    {
        private const int EM_SETCUEBANNER = 0x1501;
        private const int CB_SETCUEBANNER = 0x1703;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

        /// <summary>
        /// Sets the grey hint text shown by an empty text box or combo box.
        /// </summary>
        public static void SetCueText(Control control, string text)
        {
            var msg = control is ComboBox ? CB_SETCUEBANNER : EM_SETCUEBANNER;
            SendMessage(control.Handle, msg, IntPtr.Zero, text);
        }
    }
}
