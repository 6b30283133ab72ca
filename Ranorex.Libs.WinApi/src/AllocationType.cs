/*
 * Flag values passed as the allocation type to VirtualAllocEx.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum AllocationType : uint
    {
        Commit = 0x1000,
        Reserve = 0x2000
    }
}
