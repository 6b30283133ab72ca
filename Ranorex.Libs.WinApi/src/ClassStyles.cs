/*
 * Window class style bits as an unsigned flags enum; each member is a single distinct bit, so
 * styles combine with bitwise OR.
 */
using System;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// Styles used with P/Invoke native methods.
    /// </summary>
    [Flags]
    enum ClassStyles : uint
    {
        /// <summary>
        /// Members are listed alphabetically, not by bit value.
        /// </summary>
        ByteAlignClient = 0x1000,
        ByteAlignWindow = 0x2000,
        ClassDC = 0x0040,
        DoubleClicks = 0x0008,
        DropShadow = 0x00020000,
        GlobalClass = 0x4000,
        HorizontalRedraw = 0x0002,
        NoClose = 0x0200,
        OwnDC = 0x0020,
        ParentDC = 0x0080,
        SaveBits = 0x0800,
        VerticalRedraw = 0x0001
    }
}
