/*
 * Native element bounds, in the same field order as DelphiRect.
 */
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    [StructLayout(LayoutKind.Sequential)]
    internal struct InteropRect {
        public int Left;
        public int Top;
        public int Width;
        public int Height;
    }
}
