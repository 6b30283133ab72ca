/*
 * Native fetch options; TreeLinage points at TreeLinageCount longs, or is zero when empty.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    [StructLayout(LayoutKind.Sequential)]
    internal struct InteropFetchOptions {
        public int PreferedRoleType;
        public long Row;
        public long Column;
        public IntPtr TreeLinage;
        public int TreeLinageCount;
    }
}
