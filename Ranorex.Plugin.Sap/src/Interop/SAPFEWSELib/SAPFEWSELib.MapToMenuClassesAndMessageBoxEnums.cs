/*
 * Declares managed wrapper classes for four COM coclasses of the SAPFEWSELib type library, plus
 * three int-backed enums for message-box options, results and types. None of the members has a
 * managed body: each is extern with a runtime-supplied implementation, so the CLR forwards every
 * call to the underlying COM object and marshals strings as BSTR, optional objects as VARIANT and
 * interface returns as COM interface pointers. The four classes share a core of members (SetFocus,
 * Visualize, DumpState and the FindBy* lookups) under the same DispIds in each class. The
 * main-window class adds window, keyboard and screenshot operations, and the menu class adds
 * Select. Lookup methods return further interface-typed wrappers, so callers move from one object
 * to the objects it returns, and no state is kept on the managed side.
 */
namespace Interop.SAPFEWSELib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// The Guid is the COM class identity the runtime uses for this wrapper, and
    /// ClassInterfaceType.None means no class interface is generated, so callers reach members
    /// through the two implemented interfaces. Of the four classes here, only this one carries the
    /// FCanCreate type-library flag.
    /// </summary>
    [GuidAttribute("46619EF7-69B9-4731-AA2E-3F3B0E8F8FCB"), ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    internal class GuiMapClass : ISapMapTarget, GuiMap
    {
        /// <summary>
        /// DispId 0x7d18 is shared by SetFocus in every class in this namespace, so a late-bound
        /// IDispatch call to that id reaches the same member whichever wrapper is involved.
        /// </summary>
        [DispId(0x7d18), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SetFocus();
        /// <summary>
        /// The bool argument uses the default COM marshaling for bool (VARIANT_BOOL). InnerObject
        /// is [Optional] without a default, so a C# caller may omit it and the compiler then passes
        /// Missing.Value. The result is a single signed byte taken straight from the native return
        /// because of PreserveSig.
        /// </summary>
        [PreserveSig, DispId(0x7d27), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);
        /// <summary>
        /// InnerObject goes out as a BSTR, and the returned interface pointer is wrapped as a
        /// GuiCollection for the caller.
        /// </summary>
        [PreserveSig, DispId(0x79da), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        [PreserveSig, DispId(0x7d44), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ShowContextMenu();
        /// <summary>
        /// Id is sent as a BSTR and Raise as a VARIANT, which may be omitted. The returned
        /// interface pointer is wrapped as GuiComponent, so any narrower type must be reached by
        /// casting to the matching interface.
        /// </summary>
        [DispId(0x7d1d), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d1a)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        /// <summary>
        /// Same lookup as FindByName, but the type filter is passed as an int instead of a BSTR.
        /// The Ex suffix separates the two because the dispatch ids differ (0x7d1a against 0x7d22).
        /// </summary>
        [DispId(0x7d22), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        /// <summary>
        /// The FindAll* pair mirrors FindByName/FindByNameEx, but the result is a
        /// GuiComponentCollection instead of a single GuiComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig, DispId(0x7d23)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d24), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        /// <summary>
        /// The three SelectContextMenuItem* methods take one BSTR each and use consecutive DispIds
        /// 0x8534 to 0x8536. They differ only in which string the COM side receives: a function
        /// code, a text or a position description.
        /// </summary>
        [DispId(0x8534), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
        [DispId(0x8535), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
        [DispId(0x8536), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
    }

    /// <summary>
    /// Unlike GuiMapClass, this class has no TypeLibType flag. It exposes the shared lookup and
    /// focus members plus window-level operations through ISapMainWindowTarget and GuiMainWindow.
    /// </summary>
    [Guid("6A0DC9FE-5FF8-47E9-A547-3D0A9AD9BF17"), ClassInterface(ClassInterfaceType.None), ComImport]
    internal class GuiMainWindowClass : ISapMainWindowTarget, GuiMainWindow
    {
        [DispId(0x7d1d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
        [DispId(0x7d1a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [PreserveSig, DispId(0x7d22), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        [DispId(0x7d23), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d24), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d18), PreserveSig]
        public virtual extern void SetFocus();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig, DispId(0x7d27)]
        public virtual extern sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
        /// <summary>
        /// VKey is passed as a plain int, and the sbyte result comes back unconverted under
        /// PreserveSig, so a caller compares it as a raw byte value.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7e9c)]
        public virtual extern sbyte IsVKeyAllowed(int VKey);
        /// <summary>
        /// Shares the int key code parameter with IsVKeyAllowed, so a caller can test a code with
        /// IsVKeyAllowed before passing it here.
        /// </summary>
        [PreserveSig, DispId(0x8028), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SendVKey(int VKey);
        /// <summary>
        /// FHidden only hides the member in type-library browsers and does not change how it is
        /// called. All four arguments are sent as 32-bit ints in the order Left, Top, Width,
        /// Height.
        /// </summary>
        [DispId(0x7e97), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void MoveWindow(int Left, int Top, int Width, int Height);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7e98), PreserveSig]
        public virtual extern void Iconify();
        [DispId(0x7e99), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Restore();
        [DispId(0x7e9a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        public virtual extern void Maximize();
        /// <summary>
        /// Only Filename is required. The five VARIANT parameters after it may be omitted, and C#
        /// named arguments allow, for example, passing xPos and yPos while skipping ImageType. The
        /// BSTR result is converted to a managed string and its native copy released by the
        /// marshaler.
        /// </summary>
        [DispId(0x7e9f), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string HardCopy([MarshalAs(UnmanagedType.BStr)] string Filename, [Optional, MarshalAs(UnmanagedType.Struct)] object ImageType, [Optional, MarshalAs(UnmanagedType.Struct)] object xPos, [MarshalAs(UnmanagedType.Struct), Optional] object yPos, [MarshalAs(UnmanagedType.Struct), Optional] object nWidth, [Optional, MarshalAs(UnmanagedType.Struct)] object nHeight);
        /// <summary>
        /// The result is marshaled as a VARIANT into object, so its managed runtime type depends on
        /// what the COM side puts in the VARIANT, and callers must check the type before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7eb9), PreserveSig]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object HardCopyToMemory([MarshalAs(UnmanagedType.Struct), Optional] object ImageType);
        /// <summary>
        /// Both file names go out as BSTRs, and the int result is returned directly with no HRESULT
        /// translation because of PreserveSig.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7ebb), PreserveSig]
        public virtual extern int CompBitmap([MarshalAs(UnmanagedType.BStr)] string Filename1, [MarshalAs(UnmanagedType.BStr)] string Filename2);
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7e9e)]
        public virtual extern void Close();
        /// <summary>
        /// MsgIcon and MsgType are plain int, so passing an enum from this file needs a cast. For
        /// example, (int)GuiMessageBoxOption.MSG_OPTION_YESNO yields 1.
        /// </summary>
        [PreserveSig, DispId(0x7ea3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int ShowMessageBox([MarshalAs(UnmanagedType.BStr)] string Title, [MarshalAs(UnmanagedType.BStr)] string Text, int MsgIcon, int MsgType);
        /// <summary>
        /// The four focus-navigation methods take no arguments and have consecutive DispIds from
        /// 0x7ead to 0x7eb0.
        /// </summary>
        [DispId(0x7ead), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        public virtual extern void TabForward();
        [DispId(0x7eae), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        public virtual extern void TabBackward();
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7eaf)]
        public virtual extern void JumpForward();
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7eb0)]
        public virtual extern void JumpBackward();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig, DispId(0x79da)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        /// <summary>
        /// ResizeWorkingPane and ResizeWorkingPaneEx have identical parameter lists but separate
        /// DispIds (0x7ea2 and 0x7eba), so they are distinct COM entries and the caller picks one
        /// by name. ThrowOnFail travels as a bool argument to the COM side.
        /// </summary>
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7ea2)]
        public virtual extern void ResizeWorkingPane(int Width, int Height, bool ThrowOnFail);
        [DispId(0x7eba), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        public virtual extern void ResizeWorkingPaneEx(int Width, int Height, bool ThrowOnFail);
    }

    /// <summary>
    /// Carries only the shared component members (focus, visualize, context menu, state dump and
    /// lookups). It has no members of its own.
    /// </summary>
    [GuidAttribute("8CC3ABD1-8306-4BEF-9395-F8D09FDB75F5"), ClassInterface(ClassInterfaceType.None), ComImport]
    internal class GuiMenubarClass : IGuiMenubarTarget, GuiMenubar
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig, DispId(0x7d18)]
        public virtual extern void SetFocus();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d27), PreserveSig]
        public virtual extern sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
        [PreserveSig, DispId(0x79da), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        [PreserveSig, DispId(0x7d44), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ShowContextMenu();
        [DispId(0x7d1d), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        [DispId(0x7d1a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d22), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig, DispId(0x7d23)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d24), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
    }

    /// <summary>
    /// Same shared members as GuiMenubarClass plus Select, reached through IGuiMenuTarget and
    /// GuiMenu.
    /// </summary>
    [GuidAttribute("9A976E88-409E-4A9D-A97B-0BDB8561155E"), ComImport, ClassInterface(ClassInterfaceType.None)]
    internal class GuiMenuClass : IGuiMenuTarget, GuiMenu
    {
        [DispId(0x7d18), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetFocus();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig, DispId(0x7d27)]
        public virtual extern sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig, DispId(0x79da)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        [DispId(0x7d44), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ShowContextMenu();
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d1d)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        [DispId(0x7d1a), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d22)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d23), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d24), PreserveSig]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        /// <summary>
        /// Select takes no arguments and returns nothing, so with PreserveSig the caller gets no
        /// return value from the call.
        /// </summary>
        [DispId(0x8214), PreserveSig, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Select();
    }

    /// <summary>
    /// The Guid ties the enum to its type-library definition. Values are explicit ints so they
    /// survive a cast to or from the int parameters of the COM methods.
    /// </summary>
    [GuidAttribute("1E75235B-4FEA-4BD9-B4EA-B24E4521F1C0")]
    internal enum GuiMessageBoxOption
    {
        /// <summary>
        /// Zero is also default(GuiMessageBoxOption), so an unset field of this type reads as
        /// MSG_OPTION_OK.
        /// </summary>
        MSG_OPTION_OK = 0,
        MSG_OPTION_YESNO = 1,
        MSG_OPTION_OKCANCEL = 2
    }

    /// <summary>
    /// An int received from the COM side can be cast to this enum, but a value outside 0 to 3 still
    /// casts and simply matches no named member.
    /// </summary>
    [Guid("A4D353F9-D955-4E58-BD07-D775A3C4938C")]
    internal enum GuiMessageBoxResult
    {
        /// <summary>
        /// CANCEL is 0, so default(GuiMessageBoxResult) or an uninitialised result reads as
        /// MSG_RESULT_CANCEL and not as OK.
        /// </summary>
        MSG_RESULT_CANCEL = 0,
        MSG_RESULT_OK = 1,
        MSG_RESULT_YES = 2,
        MSG_RESULT_NO = 3
    }

    /// <summary>
    /// Five consecutive values from 0 to 4, all of which fit in the int parameters of
    /// ShowMessageBox after a cast.
    /// </summary>
    [Guid("2F5A78BF-0996-4F5F-BD78-CA606EB6C357")]
    internal enum GuiMessageBoxType
    {
        /// <summary>
        /// Zero makes MSG_TYPE_INFORMATION the default(GuiMessageBoxType) value.
        /// </summary>
        MSG_TYPE_INFORMATION = 0,
        MSG_TYPE_QUESTION = 1,
        MSG_TYPE_WARNING = 2,
        MSG_TYPE_ERROR = 3,
        MSG_TYPE_PLAIN = 4
    }
}
