/*
 * Native method description; Params points at NumberOfParams parameter descriptors.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    [StructLayout(LayoutKind.Sequential)]
    internal struct InteropMethodDescriptor {
        public IntPtr Name;
        public InteropTypeKind Returns;
        public int NumberOfParams;
        public IntPtr Params;
    }
}
