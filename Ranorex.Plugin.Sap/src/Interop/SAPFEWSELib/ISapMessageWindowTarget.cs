/*
 * Exposes a message window of the SAPFEWSELib scripting library as an IDispatch-only COM
 * interface, so each call is routed by the DispId on its member rather than by its position, and
 * DispIds must match the server's.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
  [Guid("D5967614-276A-4087-8B80-C911183E6470")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable)]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport]
  internal interface ISapMessageWindowTarget
  {
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32024)]
    void SetFocus();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32039)]
    sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(31194)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32068)]
    void ShowContextMenu();
  }
}
