/*
 * Native property description; ReadOnly travels as an int rather than a bool.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    [StructLayout(LayoutKind.Sequential)]
    internal struct InteropPropertyDescriptor {
        public IntPtr Name;
        public InteropTypeKind DataType;
        public int ReadOnly;
    }
}
