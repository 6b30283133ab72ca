/*
 * Describes a modal window of the SAPFEWSELib scripting library as an IDispatch-only COM
 * interface, so every call reaches the server by its member's DispId. It groups child lookup,
 * focus and virtual-key input, window placement, navigation, message boxes and screen captures.
 * Strings cross as BSTRs, and returned components arrive as COM interface pointers wrapped for
 * .NET. SetFocus, Visualize and DumpState reuse DispIds 32024, 32039 and 31194 from the
 * message-window interface, so these values follow the server, not this file's member order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
  /// <summary>
  /// The Guid must equal the interface id the COM server reports, and ComImport tells the runtime
  /// not to generate its own type.
  /// </summary>
  [Guid("BA48D1B4-F6E6-4ED9-9CAA-3C46F18161A5")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable)]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [ComImport]
  internal interface ISapModalWindowTarget
  {
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32029)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] object Raise);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32026)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    /// <summary>
    /// This variant takes Type as an int instead of the BStr string that FindByName uses, and it
    /// has its own DispId, 32034.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32034)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    /// <summary>
    /// The FindAll forms return a GuiComponentCollection instead of a single GuiComponent, with the
    /// same string and int split for Type.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32035)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32036)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32024)]
    void SetFocus();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32039)]
    sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

    /// <summary>
    /// Takes the same int VKey parameter as SendVKey, and the sbyte result comes back as the server
    /// sets it.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32412)]
    sbyte IsVKeyAllowed(int VKey);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32808)]
    void SendVKey(int VKey);

    /// <summary>
    /// The FHidden flag hides this member from type-library browsers, but calls through its DispId
    /// still work.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32407)]
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    void MoveWindow(int Left, int Top, int Width, int Height);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32408)]
    void Iconify();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32409)]
    void Restore();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32410)]
    void Maximize();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32414)]
    void Close();

    /// <summary>
    /// Title and Text are passed as BSTRs and MsgIcon and MsgType as plain ints, and the int result
    /// is passed back unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32419)]
    int ShowMessageBox([MarshalAs(UnmanagedType.BStr)] string Title, [MarshalAs(UnmanagedType.BStr)] string Text, int MsgIcon, int MsgType);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(31194)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32429)]
    void TabForward();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32430)]
    void TabBackward();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32431)]
    void JumpForward();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32432)]
    void JumpBackward();

    /// <summary>
    /// Only Filename is required. The image type, position and size are optional VARIANTs, and the
    /// BSTR result is returned as a string.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32415)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string HardCopy([MarshalAs(UnmanagedType.BStr)] string Filename, [Optional] [MarshalAs(UnmanagedType.Struct)] object ImageType, [Optional] [MarshalAs(UnmanagedType.Struct)] object xPos, [Optional] [MarshalAs(UnmanagedType.Struct)] object yPos, [Optional] [MarshalAs(UnmanagedType.Struct)] object nWidth, [Optional] [MarshalAs(UnmanagedType.Struct)] object nHeight);

    /// <summary>
    /// The result comes back as an untyped VARIANT, so callers must check its runtime type before
    /// using it.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32441)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object HardCopyToMemory([Optional] [MarshalAs(UnmanagedType.Struct)] object ImageType);

    /// <summary>
    /// Takes two file names as BSTRs and returns the server's int result.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32443)]
    int CompBitmap([MarshalAs(UnmanagedType.BStr)] string Filename1, [MarshalAs(UnmanagedType.BStr)] string Filename2);
  }
}
