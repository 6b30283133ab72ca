/*
 * Holds one unmanaged array of TInterop elements. The caller allocates it, passes the pointer to a
 * native call that fills it, then reads it back through a translate function. The scope frees the
 * array on reallocation or Dispose, so a using block around the native call owns the memory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// Owns one unmanaged block of interop structures for the duration of a native call and
    /// translates them to their managed counterparts.
    /// </summary>
    internal sealed class DelphiScope<TInterop, TDelphi> : IDisposable where TInterop : struct {
        /// <summary>
        /// The marshaled size of TInterop; it serves as the stride between elements. For example,
        /// element 2 lives at buffer plus 2 times ElementSize.
        /// </summary>
        static readonly int ElementSize = Marshal.SizeOf(typeof(TInterop));

        IntPtr buffer = IntPtr.Zero;
        int count;

        public IntPtr AllocInteropElements(int count) {
            // Releases any earlier block first, so reusing one scope does not leak the previous
            // array.
            Free();
            this.count = count;
            // Math.Max gives a count of 0 a real one-element block instead of a zero pointer,
            // while count stays 0, so ToDelphiElements returns an empty array.
            buffer = Marshal.AllocHGlobal(Math.Max(1, count) * ElementSize);
            for (int i = 0; i < count; ++i) {
                // Zeroes every slot with a default struct; fDeleteOld is false because fresh
                // memory holds nothing to release.
                Marshal.StructureToPtr(default(TInterop), buffer + i * ElementSize, false);
            }
            return buffer;
        }

        public IntPtr AllocInteropElements(List<TInterop> elements) {
            AllocInteropElements(elements.Count);
            for (int i = 0; i < elements.Count; ++i) {
                Marshal.StructureToPtr(elements[i], buffer + i * ElementSize, false);
            }
            return buffer;
        }

        /// <summary>
        /// Reads back exactly count elements, the number allocated, not a count reported by the
        /// native side.
        /// </summary>
        public TDelphi[] ToDelphiElements(Func<TInterop, TDelphi> translate) {
            var result = new TDelphi[count];
            for (int i = 0; i < count; ++i) {
                result[i] = translate(Marshal.PtrToStructure<TInterop>(buffer + i * ElementSize));
            }
            return result;
        }

        void Free() {
            if (buffer != IntPtr.Zero) {
                Marshal.FreeHGlobal(buffer);
                buffer = IntPtr.Zero;
            }
        }

        public void Dispose() {
            Free();
        }
    }
}
