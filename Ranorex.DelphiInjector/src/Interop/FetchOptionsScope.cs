/*
 * Copies DelphiFetchOptions into unmanaged memory for one native call. An optional long array for
 * the tree path is allocated first. Then an InteropFetchOptions struct pointing at it is
 * allocated. Dispose frees both blocks.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.DelphiInjector {
    /// <summary>The fetch options as an interop structure in unmanaged memory for the duration of a native call.</summary>
    internal sealed class FetchOptionsScope : IDisposable {
        IntPtr treeLinage;

        public IntPtr InteropElement { get; private set; }

        public FetchOptionsScope(DelphiFetchOptions options) {
            // A null TreeLinage is treated as empty. treeLinage then stays zero and the count is
            // 0.
            var lineage = options.TreeLinage ?? new long[0];
            if (lineage.Length > 0) {
                // One long per entry; for example, 3 entries take 24 bytes.
                treeLinage = Marshal.AllocHGlobal(lineage.Length * sizeof(long));
                Marshal.Copy(lineage, 0, treeLinage, lineage.Length);
            }
            var interop = new InteropFetchOptions {
                PreferedRoleType = (int)options.PreferedRoleType,
                Row = options.Row,
                Column = options.Column,
                TreeLinage = treeLinage,
                TreeLinageCount = lineage.Length
            };
            InteropElement = Marshal.AllocHGlobal(Marshal.SizeOf(interop));
            Marshal.StructureToPtr(interop, InteropElement, false);
        }

        /// <summary>
        /// Both pointers are reset after freeing, so a second Dispose frees nothing.
        /// </summary>
        public void Dispose() {
            if (InteropElement != IntPtr.Zero) {
                Marshal.FreeHGlobal(InteropElement);
                InteropElement = IntPtr.Zero;
            }
            if (treeLinage != IntPtr.Zero) {
                Marshal.FreeHGlobal(treeLinage);
                treeLinage = IntPtr.Zero;
            }
        }
    }
}
