/*
 * Bit flags: Disabled is bit 0 (value 1) and Simulated is bit 15 (value 32768), so both can be
 * combined.
 */
using System;

namespace Ranorex.Core.Remote
{
    [Flags]
    internal enum EndpointControlFlags
    {
        None = 0,
        Disabled = 1,
        Simulated = 1 << 15
    }
}
