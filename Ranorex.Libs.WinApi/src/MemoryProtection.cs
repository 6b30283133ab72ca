/*
 * Page protection flag for VirtualAllocEx; read-write is its only member.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum MemoryProtection : uint
    {
        ReadWrite = 0x04
    }
}
