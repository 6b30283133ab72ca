/*
 * Native root element; Version and Technology arrive as plain ints for the enums.
 */
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    [StructLayout(LayoutKind.Sequential)]
    internal struct InteropRootElement {
        public InteropElement Element;
        public int Version;
        public int Technology;
    }
}
