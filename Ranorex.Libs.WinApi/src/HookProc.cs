/*
 * Hook callback signature: a hook code and two pointer-sized parameters, returning a pointer-sized
 * result.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    public delegate IntPtr HookProc(int code,
                                    IntPtr wParam,
                                    IntPtr lParam);
}
