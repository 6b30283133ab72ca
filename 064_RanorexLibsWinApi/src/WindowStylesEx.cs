using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum WindowStylesEx : uint
    {
        WS_EX_MDICHILD = 0x00000040
    }
}
