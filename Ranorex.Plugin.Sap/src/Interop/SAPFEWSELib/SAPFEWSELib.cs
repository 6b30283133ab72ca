/*
 * Declares managed views of COM classes and enums from a GUI scripting type library, so the
 * runtime can forward calls to the native objects. Each class is a ComImport shell whose extern
 * members have no body: the runtime routes every call through the COM interface the class
 * implements, building the native call from the listed DispId and MarshalAs settings. The enums
 * mirror the library's numeric error and event codes, so their values must stay equal to the
 * native ones. The frame window, shell and graph classes share their search, focus, visualize and
 * dump members under the same dispatch identifiers, so code written against one can address the
 * others the same way. The warning about missing XML documentation is switched off for the
 * declarations below.
 */
#pragma warning disable 1591

namespace Interop.SAPFEWSELib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// ComImport with this Guid makes the runtime treat the class as the COM object with that class
	/// identifier. ClassInterfaceType.None means no extra class interface is produced, so callers
	/// reach the object only through IEnumVARIANT and GuiEnum. FCanCreate records that the type
	/// library lists the class as creatable.
	/// </summary>
	[ComImport]
	[Guid("D8A7C2F8-F28B-4867-9AB5-BDC2E1893607")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	internal class GuiEnumClass : stdole.IEnumVARIANT, GuiEnum
	{
		/// <summary>
		/// Fetches up to celt items into rgvar and reports the real count in pceltFetched. rgvar is
		/// a single VARIANT, so a celt of 1 matches it. A fetched count of 0 means the sequence has
		/// no more items.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void Next([In] uint celt, [In] [MarshalAs(UnmanagedType.Struct)] ref object rgvar, out uint pceltFetched);
		/// <summary>
		/// Moves the position forward by celt items without returning them, so the following Next
		/// starts celt items later.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void Skip([In] uint celt);
		/// <summary>
		/// Returns the position to the first item, so the same enumerator can be walked again.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void Reset();
		/// <summary>
		/// Produces a second enumerator at the current position. The custom marshaler wraps the
		/// returned COM enumerator as a managed IEnumerator, so callers use MoveNext and Current
		/// instead of raw IEnumVARIANT calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void Clone([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")] out System.Collections.IEnumerator ppenum);
	}

	[Guid("64DDFEFE-0F7F-4D36-9B86-94BBD4826E35")]
	internal enum GuiErrorType
	{
		/// <summary>
		/// Error codes run in sequence from 601, and each member without an explicit value is one
		/// more than the one before: Gui_Err_Front_Module is 602 and Gui_Err_Session_Index is 606.
		/// Inserting or reordering a member would shift every later value and stop them from
		/// matching the native codes.
		/// </summary>
		Gui_Err_Init = 601,
		Gui_Err_Front_Module,
		Gui_Err_Invalid_Context,
		Gui_Err_Logon_Module,
		Gui_Err_Sapgui_Module,
		Gui_Err_Session_Index,
		Gui_Err_No_Memory,
		Gui_Err_Control_Name,
		Gui_Err_Property_Readonly,
		Gui_Err_Not_Implemented,
		Gui_Err_Invalid_Window,
		Gui_Err_Enumerator_Reset,
		Gui_Err_Invalid_Argument,
		Gui_Err_Enumerator_Index,
		Gui_Err_Control_Label,
		Gui_Err_Control_Position,
		Gui_Err_VKey_Disabled,
		Gui_Err_Bad_Index_Type,
		Gui_Err_FindById,
		Gui_Err_FindByName,
		Gui_Err_Disconnected,
		Gui_Err_No_Wrapper,
		Gui_Err_Menu_Disabled,
		Gui_Err_Scripting_Disabled_Srv,
		Gui_Err_Int_GetCtrl_Failed,
		Gui_Err_Int_GetSesFromCtrl_Failed,
		Gui_Err_Int_GetFocusManFromSes_Failed,
		Gui_Err_Int_Invalid_TestToolMode,
		Gui_Err_Int_Get_Session_Failed,
		Gui_Err_Int_View_Not_Set,
		Gui_Err_Resize_Failed,
		Gui_Err_FindByPos,
		Gui_Err_AccessDenied,
		Gui_Err_Bad_Focus,
		Gui_Err_Save_Image,
		Gui_Err_Shortcut_Evaluation,
		/// <summary>
		/// This is the last member of the sequential run: 37 members starting at 601 make this one
		/// 637.
		/// </summary>
		Gui_Err_Permission_Denied,
		/// <summary>
		/// Set explicitly to 1000, so it does not continue the run, and this enum uses none of the
		/// values from 638 to 999.
		/// </summary>
		Gui_Err_SL_No_Entry = 1000
	}

	/// <summary>
	/// Unlike the error enum, every event value here is explicit and grouped by range: 514 to 516,
	/// 1280 to 1289, and 2002 to 2005. A new member needs its own explicit value, because an
	/// implicit one would just follow the previous member.
	/// </summary>
	[Guid("1E4FAB7D-4553-4E6D-A700-DE83182D220E")]
	internal enum GuiEventType
	{
		/// <summary>
		/// 0 is the default for the type, so an uninitialised GuiEventType field reads as
		/// SapDefaultEvent.
		/// </summary>
		SapDefaultEvent = 0,
		SapSessionStartRequestEvent = 514,
		SapSessionEndRequestEvent = 515,
		SapSessionErrorEvent = 516,
		SapCustomDataChangedEvent = 1280,
		SapHitSelectEvent = 1281,
		SapContextMenuEvent = 1282,
		SapSessionDestroyEvent = 1283,
		SapSessionAutoFCodeEvent = 1284,
		SapSessionActivatedEvent = 1285,
		SapSessionFocusChangedEvent = 1286,
		SapSessionHistoryOpenedEvent = 1287,
		SapSessionProgressIndicatorEvent = 1288,
		SapSessionAbapScriptingEvent = 1289,
		SapApplicationCreateSessionEvent = 2002,
		SapApplicationDestroySessionEvent = 2003,
		SapApplicationErrorEvent = 2004,
		SapApplicationIgnoreSessionEvent = 2005
	}

	[ComImport]
	[Guid("2EAAF81E-D2BF-49B5-B74B-CE906BE59832")]
	[ClassInterface(ClassInterfaceType.None)]
	internal partial class GuiFrameWindowClass : ISapWindowTarget, GuiFrameWindow
	{
		/// <summary>
		/// Unlike GuiEnumClass and GuiGraphAdaptClass, this class carries no FCanCreate flag.
		/// FindById passes Id as a BSTR and Raise as an optional VARIANT, and returns the result as
		/// a GuiComponent interface. Raise may be left out in C#. DispId 32029 is the same on
		/// FindById in all three container classes.
		/// </summary>
		[DispId(32029)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct)] [Optional] object Raise);
		/// <summary>
		/// The two FindByName forms differ only in how Type is passed: as a BSTR here and as an int
		/// in FindByNameEx. Both return a single GuiComponent.
		/// </summary>
		[DispId(32026)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32034)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		/// <summary>
		/// The FindAll variants mirror the single-result pair but return a GuiComponentCollection,
		/// again with Type passed as a BSTR or as an int.
		/// </summary>
		[DispId(32035)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32036)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		[DispId(32024)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void SetFocus();
		/// <summary>
		/// Visualize returns an sbyte rather than a bool, so callers read the one-byte result as a
		/// number. InnerObject is an optional VARIANT and may be omitted.
		/// </summary>
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct)] [Optional] object InnerObject);
		/// <summary>
		/// The key code goes in as an int, and the one-byte result is read numerically like the one
		/// from Visualize.
		/// </summary>
		[DispId(32412)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern sbyte IsVKeyAllowed(int VKey);
		/// <summary>
		/// SendVKey takes the same int key code as IsVKeyAllowed and returns nothing.
		/// </summary>
		[DispId(32808)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void SendVKey(int VKey);
		/// <summary>
		/// FHidden only marks the method as hidden in the type library. It stays callable from here
		/// with four int arguments for position and size.
		/// </summary>
		[DispId(32407)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void MoveWindow(int Left, int Top, int Width, int Height);
		/// <summary>
		/// Iconify, Restore and Maximize take no arguments and return nothing, each under its own
		/// DispId from 32408 to 32410.
		/// </summary>
		[DispId(32408)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void Iconify();
		[DispId(32409)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void Restore();
		[DispId(32410)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void Maximize();
		/// <summary>
		/// All arguments after Filename are optional VARIANTs. A caller can pass just a file name,
		/// or also give an image type and the four region values. The result comes back as a BSTR.
		/// </summary>
		[DispId(32415)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string HardCopy([MarshalAs(UnmanagedType.BStr)] string Filename, [MarshalAs(UnmanagedType.Struct)] [Optional] object ImageType, [MarshalAs(UnmanagedType.Struct)] [Optional] object xPos, [MarshalAs(UnmanagedType.Struct)] [Optional] object yPos, [MarshalAs(UnmanagedType.Struct)] [Optional] object nWidth, [MarshalAs(UnmanagedType.Struct)] [Optional] object nHeight);
		/// <summary>
		/// The result arrives as a VARIANT held in an object, so callers must check its runtime
		/// type before using it.
		/// </summary>
		[DispId(32441)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Struct)]
		public virtual extern object HardCopyToMemory([MarshalAs(UnmanagedType.Struct)] [Optional] object ImageType);
		/// <summary>
		/// Takes two file names as BSTRs and returns an int.
		/// </summary>
		[DispId(32443)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern int CompBitmap([MarshalAs(UnmanagedType.BStr)] string Filename1, [MarshalAs(UnmanagedType.BStr)] string Filename2);
		[DispId(32414)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void Close();
		/// <summary>
		/// Title and Text are passed as BSTRs, the icon and message type as ints, and the native
		/// int result is returned to the caller.
		/// </summary>
		[DispId(32419)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern int ShowMessageBox([MarshalAs(UnmanagedType.BStr)] string Title, [MarshalAs(UnmanagedType.BStr)] string Text, int MsgIcon, int MsgType);
		/// <summary>
		/// The four navigation calls take no arguments and return nothing, each under its own
		/// DispId from 32429 to 32432.
		/// </summary>
		[DispId(32429)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void TabForward();
		[DispId(32430)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void TabBackward();
		[DispId(32431)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void JumpForward();
		[DispId(32432)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void JumpBackward();
		/// <summary>
		/// Passes InnerObject as a BSTR and returns a GuiCollection interface. The same DispId
		/// 31194 appears on DumpState in all three container classes.
		/// </summary>
		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
	}

	/// <summary>
	/// The shell class exposes the same focus, visualize, dump and search members as the frame
	/// window, under the same DispIds, and adds ShowContextMenu under 32068. Like the frame window,
	/// it carries no FCanCreate flag.
	/// </summary>
	[ComImport]
	[Guid("861B5CF3-5C1D-4937-8678-56F93C30E5F9")]
	[ClassInterface(ClassInterfaceType.None)]
	internal class GuiGOSShellClass : ISapGosContainerTarget, GuiGOSShell
	{
		/// <summary>
		/// DispIds 32024, 32039 and 31194 repeat the frame window's, so which native code runs
		/// depends only on the object the call is made on.
		/// </summary>
		[DispId(32024)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void SetFocus();
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct)] [Optional] object InnerObject);
		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		[DispId(32068)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void ShowContextMenu();
		/// <summary>
		/// The search members keep DispIds 32029, 32026, 32034, 32035 and 32036, matching the frame
		/// window exactly.
		/// </summary>
		[DispId(32029)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct)] [Optional] object Raise);
		[DispId(32026)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32034)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		[DispId(32035)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32036)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
	}

	/// <summary>
	/// This class has the same members and DispIds as GuiGOSShellClass, plus three context menu
	/// selectors. Like GuiEnumClass, it carries FCanCreate.
	/// </summary>
	[ComImport]
	[Guid("346B1841-BCAF-4048-B9CC-63A8AB972989")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	internal class GuiGraphAdaptClass : ISapGraphAdaptTarget, GuiGraphAdapt
	{
		[DispId(32024)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void SetFocus();
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct)] [Optional] object InnerObject);
		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		[DispId(32068)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void ShowContextMenu();
		[DispId(32029)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct)] [Optional] object Raise);
		[DispId(32026)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32034)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		[DispId(32035)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32036)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		/// <summary>
		/// The three selectors use consecutive DispIds from 34100 to 34102, and each takes a single
		/// BSTR: a function code, a menu text or a position description.
		/// </summary>
		[DispId(34100)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
		[DispId(34101)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
		/// <summary>
		/// PositionDesc is passed as a plain string and is not parsed on the managed side.
		/// </summary>
		[DispId(34102)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
	}

}

#pragma warning restore 1591
