/*
 * Declares the COM dispatch interfaces through which managed code calls a scripting server: a
 * utility surface for message boxes and file output, a container target for focus and component
 * lookup, the application object for connections and history, and that object's event source.
 * Every member is invoked late-bound through IDispatch by its DispId, so the DispIds and Guids,
 * not the C# names, must match the server's type library. Strings cross as BSTRs and optional
 * object parameters as VARIANTs. The four delegates copy the parameter lists of the event
 * interface so that handlers have matching signatures.
 */
namespace Interop.SAPFEWSELib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Utility dispatch interface. CloseFile, Write and WriteLine each take an int File argument,
    /// the same type that OpenFile returns.
    /// </summary>
    [ComImport, Guid("CA4EBB1B-DDE1-443D-A3EB-A8ACEC1C688F"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISapUtils
    {
        /// <summary>
        /// MsgIcon and MsgType are passed through as plain ints with no range check on the managed
        /// side, and the int result comes back exactly as the server returns it.
        /// </summary>
        [DispId(0x8598), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        int ShowMessageBox([MarshalAs(UnmanagedType.BStr)] string Title, [MarshalAs(UnmanagedType.BStr)] string Text, int MsgIcon, int MsgType);
        [DispId(0x8599), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        int OpenFile([MarshalAs(UnmanagedType.BStr)] string Name);
        [DispId(0x859a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void CloseFile(int File);
        [DispId(0x859b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void Write(int File, [MarshalAs(UnmanagedType.BStr)] string Text);
        [DispId(0x859c), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void WriteLine(int File, [MarshalAs(UnmanagedType.BStr)] string Text);
    }
    /// <summary>
    /// Internal to this assembly. Each Find method is a late-bound call, and the returned interface
    /// pointer is wrapped as the declared Gui type.
    /// </summary>
    [ComImport, Guid("57444F57-428E-4013-AAD9-5AAAB3BC1858"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface ISapVContainerTarget
    {
        [DispId(0x7d18), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void SetFocus();
        /// <summary>
        /// InnerObject is marshalled as a VARIANT and may be left out by the caller. The sbyte
        /// result is returned unchanged.
        /// </summary>
        [DispId(0x7d27), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);
        [DispId(0x79da), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        [DispId(0x7d44), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void ShowContextMenu();
        /// <summary>
        /// Raise is an optional VARIANT. This DispId is the same one _Dsapfewse.FindById uses, so
        /// both declarations invoke the same dispatch member number on their respective objects.
        /// </summary>
        [DispId(0x7d1d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        /// <summary>
        /// The plain lookups take the component type as a string, while the Ex lookups take it as
        /// an int.
        /// </summary>
        [DispId(0x7d1a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d22), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        /// <summary>
        /// Returns all matches as a collection, whereas FindByName returns a single component.
        /// </summary>
        [DispId(0x7d23), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d24), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
    }

    /// <summary>
    /// Application-level dispatch interface. Connection opening, history, window exclusion and
    /// registration calls all go through IDispatch by the DispIds below.
    /// </summary>
    [ComImport, Guid("93A37525-9118-4731-92A7-B93DF1E34455"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _Dsapfewse
    {
        [DispId(0x7d1d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        /// <summary>
        /// Sync and Raise are optional VARIANTs. OpenConnectionByConnectionString takes the same
        /// two and differs only in how the target is described.
        /// </summary>
        [DispId(0x8089), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiConnection OpenConnection([MarshalAs(UnmanagedType.BStr)] string Description, [MarshalAs(UnmanagedType.Struct), Optional] object Sync, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        /// <summary>
        /// Marked hidden in the type library. It returns an int rather than a GuiConnection
        /// wrapper.
        /// </summary>
        [DispId(0x809e), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig, TypeLibFunc(TypeLibFuncFlags.FHidden)]
        int OpenWDConnection([MarshalAs(UnmanagedType.BStr)] string Description);
        [DispId(0x8096), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiConnection OpenConnectionByConnectionString([MarshalAs(UnmanagedType.BStr)] string ConnectString, [MarshalAs(UnmanagedType.Struct), Optional] object Sync, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        /// <summary>
        /// Declared as a raw IDispatch object, so callers must cast the result to the collection
        /// interface they expect.
        /// </summary>
        [DispId(0x808f), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateGuiCollection();
        /// <summary>
        /// The sbyte results of AddHistoryEntry and DropHistory are passed back without
        /// interpretation.
        /// </summary>
        [DispId(0x8091), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        sbyte AddHistoryEntry([MarshalAs(UnmanagedType.BStr)] string Fieldname, [MarshalAs(UnmanagedType.BStr)] string Value);
        [DispId(0x8092), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        sbyte DropHistory();
        [DispId(0x808a), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void Quit();
        /// <summary>
        /// WindowHandle is an OLE_HANDLE carried as a 32-bit int, so a managed handle has to be
        /// converted to int before it is passed.
        /// </summary>
        [DispId(0x808c), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void Ignore([ComAliasName("stdole.OLE_HANDLE")] int WindowHandle);
        [DispId(1), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetScriptingEngine();
        [DispId(0x8099), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        sbyte RegisterROT();
        [DispId(0x809b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void RevokeROT();
        /// <summary>
        /// Takes the same OLE_HANDLE int as Ignore and returns a late-bound object that the caller
        /// must cast.
        /// </summary>
        [DispId(0x7d4b), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object SetCookie([ComAliasName("stdole.OLE_HANDLE")] int WindowHandle);
        [DispId(0x7d4c), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void ECATTReplay();
    }

    /// <summary>
    /// Source interface for server events. Its four methods set the signatures that the public
    /// delegates below mirror parameter for parameter, including the BStr and OLE_HANDLE
    /// marshalling.
    /// </summary>
    [ComImport, Guid("53404125-E1FF-45CD-B335-3001C7628E72"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    internal interface _DsapfewseEvents
    {
        [DispId(0x7d2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void CreateSession([MarshalAs(UnmanagedType.Interface)] GuiSession Session);
        [DispId(0x7d3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void DestroySession([MarshalAs(UnmanagedType.Interface)] GuiSession Session);
        [DispId(0x7d5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void IgnoreSession([ComAliasName("stdole.OLE_HANDLE")] int SessionMainWindowHandle);
        /// <summary>
        /// ErrorId arrives with four separate description strings rather than one combined message.
        /// </summary>
        [DispId(0x7d4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        void Error(int ErrorId, [MarshalAs(UnmanagedType.BStr)] string Desc1, [MarshalAs(UnmanagedType.BStr)] string Desc2, [MarshalAs(UnmanagedType.BStr)] string Desc3, [MarshalAs(UnmanagedType.BStr)] string Desc4);
    }

    /// <summary>
    /// ComVisible(false) keeps these handler delegates out of COM exposure, so only managed code
    /// uses them.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DsapfewseEvents_CreateSessionEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session);

    [ComVisible(false)]
    public delegate void _DsapfewseEvents_DestroySessionEventHandler([MarshalAs(UnmanagedType.Interface)] GuiSession Session);

    [ComVisible(false)]
    public delegate void _DsapfewseEvents_ErrorEventHandler(int ErrorId, [MarshalAs(UnmanagedType.BStr)] string Desc1, [MarshalAs(UnmanagedType.BStr)] string Desc2, [MarshalAs(UnmanagedType.BStr)] string Desc3, [MarshalAs(UnmanagedType.BStr)] string Desc4);

    /// <summary>
    /// SessionMainWindowHandle arrives as an int, matching the OLE_HANDLE parameter of
    /// IgnoreSession.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DsapfewseEvents_IgnoreSessionEventHandler([ComAliasName("stdole.OLE_HANDLE")] int SessionMainWindowHandle);
}
