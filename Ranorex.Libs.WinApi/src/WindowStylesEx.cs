/*
 * Extended window style bits as read through GWL_EXSTYLE, combined and tested as flags.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum WindowStylesEx : uint
    {
        WS_EX_MDICHILD = 0x00000040,
        WS_EX_TRANSPARENT = 0x00000020,
        WS_EX_TOOLWINDOW = 0x00000080,
        WS_EX_NOACTIVATE = 0x08000000
    }
}
