/*
 * Flags for SendMessageTimeout; abort-if-hung returns at once when the target window hangs.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum SendMessageTimeoutFlags : uint
    {
        SMTO_ABORTIFHUNG = 0x0002
    }
}
