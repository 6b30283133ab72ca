/*
 * TrackBar that sends itself WM_UPDATEUISTATE with a fixed parameter each time it gains focus,
 * after the base focus handling has run.
 */
using System;
using System.Windows.Forms;
using Ranorex.Libs.WinApi;

namespace Ranorex.Controls.Utils
{
    /// <summary>
    /// https://stackoverflow.com/a/65262338
    /// </summary>
    internal class NoFocusBorderTrackBar : TrackBar
    {
        private const uint WM_UPDATEUISTATE = 0x0128;
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            NativeMethods.SendMessage(base.Handle, WM_UPDATEUISTATE, new IntPtr(0x00010001), null);
        }
    }
}
