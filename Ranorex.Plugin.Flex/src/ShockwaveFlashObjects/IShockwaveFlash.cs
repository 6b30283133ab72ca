/*
 * Exposes a COM object's movie property and a string-in, string-out call to managed code, with
 * every string marshaled as a BSTR.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ShockwaveFlashObjects
{
    /// <summary>
    /// Being dispatch-only, calls go through IDispatch by the DispId values, so those numbers, not
    /// member order, select each member.
    /// </summary>
    [ComImport, Guid("D27CDB6C-AE6D-11CF-96B8-444553540000"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IShockwaveFlash
    {
        /// <summary>The Movie property to be set via this IDispatch interface.</summary>
        string Movie {
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(102)]
            get; 
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(102)]
            [param: MarshalAs(UnmanagedType.BStr)]
            set; }

        [DispId(198)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string CallFunction([MarshalAs(UnmanagedType.BStr), In] string request);

    }
}
