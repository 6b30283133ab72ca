/*
 * Declares a COM interface that the runtime binds late through IDispatch, so every call is sent to
 * the COM object by the number in its DispIdAttribute rather than by vtable slot or member name.
 * ComImportAttribute and GuidAttribute tie the declaration to an interface the COM server already
 * defines: the type holds no managed code or state, and all behaviour and all state live in the
 * object behind the runtime callable wrapper. Its members fall into three kinds by signature:
 * lookups that return interface-typed results, queries that return int, string or sbyte values,
 * and void commands, many of which take bare int or string arguments named p1 to p4. The
 * declaration enforces no call order; any sequencing rules belong to the server. Strings cross as
 * BSTR, optional object arguments cross as VARIANT, and the interface is internal, so only this
 * assembly can cast a COM object to it.
 */
namespace Interop.SAPFEWSELib
{
	using System;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Interface ISapAbapEditorTarget
	/// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("AE4C7B39-4D63-40DC-BC53-DAFBF3EF3E90")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
	internal interface ISapAbapEditorTarget
	{
		
		/// <summary>
		/// Dispatched with DISPID 32024 and no arguments. Binding is by this number alone, so it
		/// must keep matching the server's DISPID for the member, or the call reaches a different
		/// member or fails at run time.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32024)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetFocus();
		
		/// <summary>
		/// Sends On together with an optional VARIANT, and C# lets callers leave InnerObject out.
		/// The result is typed sbyte rather than bool, so the caller reads the byte value and
		/// decides what it means.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32039)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte Visualize(bool On, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);
		
		/// <summary>
		/// The string goes out as a BSTR, and a null string goes out as a null BSTR. The returned
		/// interface pointer is wrapped in a runtime callable wrapper and exposed as GuiCollection.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(31194)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiCollection DumpState([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);
		
		/// <summary>
		/// Takes no arguments and returns nothing, so any effect can only be observed afterwards
		/// through other members.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32068)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ShowContextMenu();
		
		/// <summary>
		/// Returns the match as a GuiComponent wrapper over the returned interface pointer. Raise
		/// is an optional VARIANT that callers may omit; when they pass it, the server reads its
		/// value, not its CLR type.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32029)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindById([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);
		
		/// <summary>
		/// Both Name and Type cross as BSTR. FindByNameEx at DISPID 32034 takes the same Name but
		/// an int Type instead, so the two members cannot stand in for each other without
		/// converting the Type argument.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32026)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindByName([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Same lookup shape as FindByName, with Type sent as an int instead of a string, which
		/// lets a caller pass a numeric code without building a string.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32034)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindByNameEx([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// Returns a GuiComponentCollection wrapper rather than a single GuiComponent, so a caller
		/// must walk the collection even when only one entry is expected. Type is a string here;
		/// FindAllByNameEx takes it as an int.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32035)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Collection-returning counterpart of FindByNameEx. DISPIDs 32034, 32035 and 32036 sit
		/// next to each other, but only the numbers matter to dispatch, not the fact that they are
		/// adjacent.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32036)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// One of three void members, at DISPIDs 34100 to 34102, that each take a single BSTR and
		/// differ only in the string the server expects; this one receives FunctionCode.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34100)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SelectContextMenuItem([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FunctionCode);
		
		/// <summary>
		/// Sends Text as a BSTR. Because the call returns nothing, a caller cannot tell from the
		/// return value whether the text matched anything.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34101)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SelectContextMenuItemByText([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);
		
		/// <summary>
		/// Sends PositionDesc as a BSTR and takes no numeric index. Any position has to be encoded
		/// in the string in whatever form the server accepts.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34102)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SelectContextMenuItemByPosition([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string PositionDesc);
		
		/// <summary>
		/// From here on the DISPIDs drop to small or 500-range numbers and are not sorted in
		/// declaration order (500 here, 13 next). This is harmless for an IDispatch interface,
		/// because members are found by number and not by slot; reordering the declarations changes
		/// nothing, while editing a number does.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(500)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsBookmark(int p1);
		
		/// <summary>
		/// Takes one int, p1, and returns an sbyte. The value is not widened to bool, so callers
		/// must do their own conversion from the byte.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(13)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsBreakpointSet(int p1);
		
		/// <summary>
		/// The result is marshalled as UnmanagedType.IDispatch into a plain object, so callers can
		/// only reach its members through late binding such as dynamic or reflection, or by casting
		/// to another COM interface.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(502)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
		object GetNumberedBookmarks(int p1);
		
		/// <summary>
		/// Returns an int read from the COM object at call time; nothing is cached on the managed
		/// side, so two calls can give different values.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(20)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetFirstVisibleLine();
		
		/// <summary>
		/// Declared at DISPID 503, well apart from its neighbour GetFirstVisibleLine at DISPID 20.
		/// The two values come from separate dispatch calls, so the view can change between them.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(503)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetLastVisibleLine();
		
		/// <summary>
		/// The returned BSTR is copied into a managed string by the marshaller, so the result does
		/// not change when the editor's contents change later.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(27)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetSelectedText();
		
		/// <summary>
		/// Takes one int, p1, and returns a BSTR converted to a managed string. How an out-of-range
		/// p1 is handled is up to the server.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(504)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetLineText(int p1);
		
		/// <summary>
		/// Returns the count as an int with no arguments, and it is read anew on every call.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(505)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetLineCount();
		
		/// <summary>
		/// Takes p1 as an int and returns an sbyte flag, following the same int-in, sbyte-out shape
		/// as IsBookmark and IsBreakpointSet.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(506)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsLineCollapsed(int p1);
		
		/// <summary>
		/// Same int-in, sbyte-out shape as IsLineCollapsed, but dispatched to DISPID 507. Swapping
		/// the two DISPIDs would silently swap the answers.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(507)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsLineModified(int p1);
		
		/// <summary>
		/// Takes no argument, unlike IsLineModified, and returns a single sbyte for the whole
		/// object.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(508)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsModified();
		
		/// <summary>
		/// Maps one int, p1, to another int. Its counterpart at DISPID 510 has the same signature,
		/// so the two can be confused at a call site without any compiler error.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(509)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetStructureBlockStartLine(int p1);
		
		/// <summary>
		/// Has the same int-to-int signature as GetStructureBlockStartLine; only DISPID 510
		/// distinguishes the two at run time.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(510)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetStructureBlockEndLine(int p1);
		
		/// <summary>
		/// Returns an int with no arguments. Its DISPID 3 belongs to the low-numbered block that
		/// runs from 1 upward among the command members.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(3)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetCursorLinePosition();
		
		/// <summary>
		/// Returns an int. It is read in a separate dispatch call from GetCursorLinePosition, so a
		/// pair of values taken one after the other is not read atomically.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(4)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetCursorColumnPosition();
		
		/// <summary>
		/// Returns an sbyte with no argument; the remaining autocomplete members take an int p1 and
		/// return per-entry data.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(511)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsAutoCompleteOpen();
		
		/// <summary>
		/// Returns an int count. The per-entry members below take an int p1, and the valid range of
		/// p1 is decided by the server, not checked here.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(512)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetAutoCompleteEntryCount();
		
		/// <summary>
		/// Returns an int with no argument; how it relates to the p1 values accepted by the
		/// per-entry members is up to the server.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(513)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetSelectedAutoComplete();
		
		/// <summary>
		/// Takes p1 and returns a BSTR as a managed string; DISPID 514 is skipped here, which does
		/// not matter because dispatch never relies on the numbers being contiguous.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(515)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetAutoCompleteEntryText(int p1);
		
		/// <summary>
		/// Int in, sbyte out, like the other Is* members of this interface.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(516)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsAutoCompleteEntryBold(int p1);
		
		/// <summary>
		/// Returns a BSTR rather than an enum, so callers compare the resulting managed string
		/// against whatever text the server produces.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(517)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetAutoCompleteIconType(int p1);
		
		/// <summary>
		/// Same signature as GetAutoCompleteIconType, separated only by DISPID 518 versus 517.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(518)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetAutoCompleteSubIconType(int p1);
		
		/// <summary>
		/// Returns an sbyte with no arguments.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(519)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsAutoCompleteToolTipVisible();
		
		/// <summary>
		/// Returns an int with no arguments. The interface carries no unit for the value, so its
		/// scale must come from the server.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(520)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetAutoCompleteToolTipDelay();
		
		/// <summary>
		/// Returns a BSTR marshalled into a managed string. Its DISPID 110 begins another
		/// low-numbered group, together with 111, 112 and 114.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(110)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetCurrentToolTipText();
		
		/// <summary>
		/// Takes p1 as an int and returns a BSTR, the same shape as GetAutoCompleteEntryText but at
		/// DISPID 111.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(111)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetAutoCompleteToolbarButtonToolTip(int p1);
		
		/// <summary>
		/// Int in, sbyte out, at DISPID 112.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(112)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsAutoCompleteToolbarButtonPressed(int p1);
		
		/// <summary>
		/// Int in, sbyte out, at DISPID 114. DISPID 113 is not used, which has no effect on
		/// dispatch.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(114)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte IsLineComment(int p1);
		
		/// <summary>
		/// Takes a single BSTR, p1, rather than an int, so any values must be packed into the
		/// string in a form the server parses.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetBookmarks([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string p1);
		
		/// <summary>
		/// Same string-argument shape as SetBookmarks, at DISPID 2 instead of 1.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(2)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void RemoveBookmarks([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string p1);
		
		/// <summary>
		/// Sends two ints, p1 then p2, positionally. Swapping them still compiles but changes the
		/// request.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(5)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetSelectionPosInLine(int p1, int p2);
		
		/// <summary>
		/// No arguments and no result; DISPIDs 6 and 7 are the two members of this void,
		/// parameterless pair.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(6)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void GoNextBookMark();
		
		/// <summary>
		/// Mirrors GoNextBookMark at DISPID 7 with the same empty signature.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(7)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void GoPreviousBookMark();
		
		/// <summary>
		/// Takes no argument, unlike RemoveBookmarks, which takes a string.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(8)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void RemoveAllBookmarks();
		
		/// <summary>
		/// Two ints sent in declared order, p1 then p2.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(9)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ToggleNumberedBookmark(int p1, int p2);
		
		/// <summary>
		/// One int argument and nothing returned.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(10)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void GoNumberedBookmark(int p1);
		
		/// <summary>
		/// One int argument. It is the void counterpart of IsBreakpointSet at DISPID 13, which
		/// returns an sbyte for an int.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(11)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetBreakpoint(int p1);
		
		/// <summary>
		/// Same signature as SetBreakpoint, distinguished only by DISPID 12.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(12)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void RemoveBreakpoint(int p1);
		
		/// <summary>
		/// Has no arguments, at DISPID 14; it sits between IsBreakpointSet at 13 and the word-wrap
		/// members at 15 to 18.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(14)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void RemoveAllBreakpoints();
		
		/// <summary>
		/// Returns an int with no arguments. It is declared next to SetWordWrapMode at DISPID 16,
		/// which takes an int.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(15)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetWordWrapMode();
		
		/// <summary>
		/// Takes p1 as an int. Nothing here restricts its range, so any int value is sent through
		/// unchanged.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(16)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetWordWrapMode(int p1);
		
		/// <summary>
		/// Returns an int with no arguments, at DISPID 17.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(17)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetWordWrapPosition();
		
		/// <summary>
		/// Takes an int p1 and returns nothing, so a caller who needs to know the resulting value
		/// has to read it back with GetWordWrapPosition.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(18)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetWordWrapPosition(int p1);
		
		/// <summary>
		/// Sends one int, p1, and returns nothing; DISPID 21 follows the visible-line query at 20.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(21)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ScrollToLine(int p1);
		
		/// <summary>
		/// The five cursor-movement members at DISPIDs 22 to 26 all take no arguments and return
		/// nothing, so each call performs exactly one step on the server.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(22)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveCursorLineUp();
		
		/// <summary>
		/// Parameterless and void, like MoveCursorLineUp, but at DISPID 23.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(23)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveCursorLineDown();
		
		/// <summary>
		/// Parameterless and void, at DISPID 24.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(24)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveCursorLineHome();
		
		/// <summary>
		/// Parameterless and void, at DISPID 25.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(25)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveCursorLineEnd();
		
		/// <summary>
		/// Parameterless and void, at DISPID 26; DISPID 27 belongs to GetSelectedText.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(26)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveCursorDocumentEnd();
		
		/// <summary>
		/// Sends four ints, p1 to p4, in declared order. The interface does not check them, so
		/// ordering and range rules rest entirely on the server.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(28)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SelectRange(int p1, int p2, int p3, int p4);
		
		/// <summary>
		/// Same four-int signature as SelectRange, reached only through DISPID 29; a call site that
		/// names the wrong member still compiles.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(29)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SelectBlockRange(int p1, int p2, int p3, int p4);
		
		/// <summary>
		/// Shares the four-int signature of SelectRange and SelectBlockRange, but at DISPID 30.
		/// Because it returns nothing, an empty or invalid range gives the caller no signal.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(30)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void DeleteRange(int p1, int p2, int p3, int p4);
		
		/// <summary>
		/// Takes one int, p1. The result cannot be checked here, though GetUndoPosition at DISPID
		/// 32 returns an int that a caller can read afterwards.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(31)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void Undo(int p1);
		
		/// <summary>
		/// Returns an int with no arguments. DISPIDs 33 and 34 are not used.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		int GetUndoPosition();
		
		/// <summary>
		/// Sends p1 as a BSTR to the COM object; no file access happens on the managed side.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(35)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SaveToFile([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string p1);
		
		/// <summary>
		/// One int argument and no return; DISPIDs 36 to 38 are not used.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(39)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetLineFeedStyle(int p1);
		
		/// <summary>
		/// The clipboard members at DISPIDs 40 to 42 take no arguments and return nothing.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(40)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ClipboardCut();
		
		/// <summary>
		/// Parameterless and void, at DISPID 41.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(41)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ClipboardCopy();
		
		/// <summary>
		/// Parameterless and void, at DISPID 42.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(42)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ClipboardPaste();
		
		/// <summary>
		/// Like ClipboardPaste, but with one int argument, p1.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(43)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ClipboardRingPaste(int p1);
		
		/// <summary>
		/// Returns a BSTR as a managed string. The content arrives through the return value, not
		/// through the system clipboard API on the managed side.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(44)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetRTFClipboardContents();
		
		/// <summary>
		/// Same return shape as GetRTFClipboardContents, at DISPID 45; DISPID 46 is not used.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(45)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
		string GetHTMLClipboardContents();
		
		/// <summary>
		/// Sends a BSTR followed by two ints, in the order p1, p2, p3. Putting the ints first would
		/// not compile, but swapping p2 and p3 would.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(47)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void InsertText([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string p1, int p2, int p3);
		
		/// <summary>
		/// Parameterless and void, at DISPID 48.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(48)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SelectAll();
		
		/// <summary>
		/// Parameterless and void, at DISPID 49.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(49)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void DeleteSelection();
		
		/// <summary>
		/// The four delete members at DISPIDs 50 to 53 take no arguments, so the COM object's
		/// current state decides what each call removes.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(50)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void DeleteBack();
		
		/// <summary>
		/// Named Delete with no parameters, at DISPID 51.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(51)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void Delete();
		
		/// <summary>
		/// Parameterless and void, at DISPID 52.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(52)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void DeleteWord();
		
		/// <summary>
		/// Parameterless and void, at DISPID 53; DISPID 54 is not used.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(53)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void DeleteWordBack();
		
		/// <summary>
		/// Sends p1 as a BSTR. A null string is sent as a null BSTR, and the server decides how to
		/// treat it.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(55)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ReplaceSelection([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string p1);
		
		/// <summary>
		/// Takes one int, p1, and returns nothing.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(56)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ToggleStructureBlock(int p1);
		
		/// <summary>
		/// InsertTab and UnTab at DISPIDs 57 and 58 take no arguments and return nothing.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(57)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void InsertTab();
		
		/// <summary>
		/// Parameterless and void, at DISPID 58; DISPIDs 59 and 60 are not used.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(58)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void UnTab();
		
		/// <summary>
		/// Parameterless and void, at DISPID 61.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(61)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void AutoComplete();
		
		/// <summary>
		/// Parameterless and void, at DISPID 62.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(62)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void AutoExpand();
		
		/// <summary>
		/// The five case members at DISPIDs 63 to 67 take no arguments, so each works on whatever
		/// the COM object treats as its current target.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(63)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void LowerCase();
		
		/// <summary>
		/// Parameterless and void, at DISPID 64.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(64)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void UpperCase();
		
		/// <summary>
		/// Parameterless and void, at DISPID 65.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(65)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SwapCase();
		
		/// <summary>
		/// Parameterless and void, at DISPID 66.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(66)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void Capitalize();
		
		/// <summary>
		/// Parameterless and void, at DISPID 67.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(67)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void Sentencize();
		
		/// <summary>
		/// Starts a run of DISPIDs 68 to 81 where an even number takes an sbyte and the next odd
		/// number returns an sbyte. Passing anything other than the byte value the server expects
		/// is not rejected here.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(68)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetAutoCorrect(sbyte p1);
		
		/// <summary>
		/// Returns an sbyte with no arguments, at DISPID 69.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(69)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte AutoCorrectEnabled();
		
		/// <summary>
		/// Takes an sbyte, at DISPID 70.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(70)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetCorrectCaps(sbyte p1);
		
		/// <summary>
		/// Returns an sbyte, at DISPID 71.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(71)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte CorrectCapsEnabled();
		
		/// <summary>
		/// Takes an sbyte, at DISPID 72.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(72)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetSmartTab(sbyte p1);
		
		/// <summary>
		/// Returns an sbyte, at DISPID 73.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(73)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte SmartTabEnabled();
		
		/// <summary>
		/// Takes an sbyte, at DISPID 74.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(74)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetAutoBrace(sbyte p1);
		
		/// <summary>
		/// Returns an sbyte, at DISPID 75.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(75)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte AutoBraceEnabled();
		
		/// <summary>
		/// Takes an sbyte, at DISPID 76.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(76)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetAutoIndent(sbyte p1);
		
		/// <summary>
		/// Returns an sbyte, at DISPID 77.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(77)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte AutoIndentEnabled();
		
		/// <summary>
		/// Takes an sbyte, at DISPID 78.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(78)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetCodeHints(sbyte p1);
		
		/// <summary>
		/// Returns an sbyte, at DISPID 79.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(79)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte CodeHintsEnabled();
		
		/// <summary>
		/// Takes an sbyte, at DISPID 80. This is the last setter in the even/odd sbyte run.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(80)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SetOverwriteMode(sbyte p1);
		
		/// <summary>
		/// Returns an sbyte, at DISPID 81, and closes the run that began at DISPID 68.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(81)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		sbyte OverwriteModeEnabled();
		
		/// <summary>
		/// Takes no argument, unlike the sbyte setters above it, so the caller cannot choose the
		/// resulting state.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(82)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void ToggleCapsLock();
		
		/// <summary>
		/// The members at DISPIDs 83 to 87 take no arguments and return nothing, so their scope is
		/// whatever the COM object currently has selected.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(83)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void JoinSelectedLines();
		
		/// <summary>
		/// Parameterless and void, at DISPID 84. IsLineComment at DISPID 114 is the int-taking
		/// query a caller can use to inspect a single line afterwards.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(84)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void CommentSelectedLines();
		
		/// <summary>
		/// Parameterless and void, at DISPID 85.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(85)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void UncommentSelectedLines();
		
		/// <summary>
		/// Parameterless and void, at DISPID 86.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(86)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SortSelectedLines();
		
		/// <summary>
		/// Parameterless and void, at DISPID 87.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(87)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void FormatSelectedLines();
		
		/// <summary>
		/// Line-level members at DISPIDs 88 to 91 take no line argument, so the COM object decides
		/// which line each call affects.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(88)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void TransposeLine();
		
		/// <summary>
		/// Parameterless and void, at DISPID 89.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(89)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void DuplicateLine();
		
		/// <summary>
		/// Parameterless and void, at DISPID 90.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(90)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveLineDown();
		
		/// <summary>
		/// Parameterless and void, at DISPID 91.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(91)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveLineUp();
		
		/// <summary>
		/// The last four members, at DISPIDs 92 to 95, are parameterless and void and are
		/// dispatched one step per call.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(92)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveWordRight();
		
		/// <summary>
		/// Parameterless and void, at DISPID 93.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(93)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void MoveWordLeft();
		
		/// <summary>
		/// Parameterless and void, at DISPID 94.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(94)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SelectWordRight();
		
		/// <summary>
		/// Parameterless and void, at DISPID 95, the highest number in the low block. The interface
		/// also declares 500 to 520, 110 to 114 and the 31194, 32000 and 34100 ranges, all reached
		/// the same way, by number.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(95)]
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Native)]
		void SelectWordLeft();
	}
}
