/*
 * Window style bits as read through GWL_STYLE; test one by masking, as in style & WS_CHILD, since
 * composite values such as WS_POPUPWINDOW set several bits.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum WindowStyles : uint
    {
        WS_CHILD = 0x40000000,
        WS_POPUP = 0x80000000,
        WS_MAXIMIZE = 0x01000000,
        WS_VISIBLE = 0x10000000,
        WS_DISABLED = 0x08000000,
        /// <summary>
        /// WS_POPUP | WS_BORDER | WS_SYSMENU
        /// </summary>
        WS_POPUPWINDOW = 0x80880000
    }
}
