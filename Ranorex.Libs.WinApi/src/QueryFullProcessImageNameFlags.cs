/*
 * Flags for QueryFullProcessImageName; zero, the only value, asks for a Win32 path.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    [Flags]
    enum QueryFullProcessImageNameFlags : uint
    {
    }
}
