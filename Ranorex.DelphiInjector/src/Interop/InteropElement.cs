/*
 * Native layout of one element, matching DelphiElement. Strings are unmanaged pointers, and
 * DelphiOnly is an int flag.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    [StructLayout(LayoutKind.Sequential)]
    internal struct InteropElement {
        public IntPtr Object;
        public IntPtr Handle;
        public IntPtr Name;
        public int Role;
        public IntPtr Type;
        public IntPtr FullType;
        public IntPtr FullTypeLineage;
        public long Row;
        public long Column;
        public int DelphiOnly;
    }
}
