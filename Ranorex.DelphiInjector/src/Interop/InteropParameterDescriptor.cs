/*
 * Native parameter description: name pointer plus Delphi type kind.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    [StructLayout(LayoutKind.Sequential)]
    internal struct InteropParameterDescriptor {
        public IntPtr Name;
        public InteropTypeKind DataType;
    }
}
