/*
 * Access rights for OpenProcess; memory reads and writes need the matching rights.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum ProcessAccessFlags : uint
    {
        VirtualMemoryOperation = 0x0008,
        VirtualMemoryRead = 0x0010,
        VirtualMemoryWrite = 0x0020,
        QueryInformation = 0x0400
    }
}
