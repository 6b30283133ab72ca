/*
 * Declares the IDispatch-only COM interface that drives a net chart control of the SAPFEWSELib
 * scripting library, and each call reaches the server by its member's DispId. Besides focus,
 * visualize, dump and lookup members that share DispIds with the window interfaces, it adds
 * context-menu selection and data and content calls. Strings cross as BSTRs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
  /// <summary>
  /// This Guid differs from those of the window interfaces, so a cast to this interface succeeds
  /// only if the component implements it.
  /// </summary>
  [Guid("E49DEE61-310E-4953-9E06-802B5151431D")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable)]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport]
  internal interface ISapNetChartTarget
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

    /// <summary>
    /// These use the same lookup DispIds, 32029, 32026, 32034, 32035 and 32036, as the modal window
    /// interface, and changing one here would call a different server method.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32029)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] object Raise);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32026)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32034)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32035)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32036)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    /// <summary>
    /// The three context-menu selectors use consecutive DispIds from 34100 to 34102, and each takes
    /// a single BSTR that identifies the item.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34100)]
    void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34101)]
    void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34102)]
    void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

    /// <summary>
    /// DispIds 1, 4 and 5 fall outside the range used by the other members, so they must be kept
    /// exactly as the server defines them.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(1)]
    void SendData([MarshalAs(UnmanagedType.BStr)] string Data);

    /// <summary>
    /// Both content getters take an int id and an int textId and return a BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(4)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetNodeContent(int nodeId, int textId);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(5)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetLinkContent(int linkId, int textId);
  }
}
