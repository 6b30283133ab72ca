/*
 * Memory free modes; FreeProcessMemory passes Release with a zero size.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    public enum FreeType
    {
        Decommit = 0x4000,
        Release = 0x8000
    }
}
