using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ranorex.Controls.Components.Controls
{
    /// <summary>
    /// This class allows redrawing/reordering list items on Windows
    /// </summary>
    internal class FormsUtil
    {
	    /// <summary>
	    /// wParam and lParam are pointer-sized, matching the native signature.
	    /// </summary>
	    [DllImport( "user32.dll", EntryPoint = "SendMessage")]
	    public static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
				
	    /// <summary>
	    /// Message id sent to a list view handle to make it rearrange its items.
	    /// </summary>
	    public static readonly int LVM_ARRANGE = 0x1016;
    }
}
