/*
 * Native value as a tagged record; ResultType says which of the three value fields holds data.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    [StructLayout(LayoutKind.Sequential)]
    internal struct InteropValue {
        public GetValueResult ResultType;
        public InteropTypeKind TypeKind;
        public long IntValue;
        public double FloatValue;
        public IntPtr StringValue;
    }
}
