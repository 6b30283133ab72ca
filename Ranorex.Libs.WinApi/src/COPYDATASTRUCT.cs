/*
 * Native layout for passing an integer tag, a byte count and a data pointer, in that field order.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.Libs.WinApi
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    struct COPYDATASTRUCT
    {
        public UIntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
}
