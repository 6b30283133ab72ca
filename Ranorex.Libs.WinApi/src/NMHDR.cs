using System;
using System.Runtime.InteropServices;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// The native NMHDR header of a notification message.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct NMHDR
    {
        public IntPtr hwndFrom;
        public IntPtr idFrom;
        public int code;
    }
}
