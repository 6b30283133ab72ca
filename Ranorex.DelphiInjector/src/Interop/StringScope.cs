using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    /// <summary>A UTF-16 copy of a string in unmanaged memory for the duration of a native call.</summary>
    internal sealed class StringScope : IDisposable {
        public IntPtr MarshaledString { get; private set; }

        public StringScope(string value) {
            MarshaledString = Marshal.StringToHGlobalUni(value);
        }

        public void Dispose() {
            if (MarshaledString != IntPtr.Zero) {
                Marshal.FreeHGlobal(MarshaledString);
                MarshaledString = IntPtr.Zero;
            }
        }
    }
}
