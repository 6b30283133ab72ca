/*
 * SetWindowPos flags that keep the current size or position unchanged.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum SetWindowPosFlags : uint
    {
        IgnoreResize = 0x0001,
        IgnoreMove = 0x0002
    }
}
