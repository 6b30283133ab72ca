/*
 * ChildWindowFromPointEx flags that skip invisible or transparent children during the hit test.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum WindowFromPointFlags : uint
    {
        CWP_SKIPINVISIBLE = 0x0001,
        CWP_SKIPTRANSPARENT = 0x0004
    }
}
