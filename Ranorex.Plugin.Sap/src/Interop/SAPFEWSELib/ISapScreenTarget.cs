/*
 * Declares a late-bound COM dispatch interface. Its members are invoked through IDispatch by their
 * DispId rather than by vtable slot, so the dispatch numbers, not the member order, have to agree
 * with the COM server. Strings cross as BSTRs, optional and loosely typed arguments as VARIANTs,
 * and returned components as COM interface pointers. The members cover focus, visualization, state
 * dumps, context menus and several lookups of child components by id, name or label.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

/// <summary>
/// The GUID identifies this interface to COM and must stay as declared. ISapScrollContainerTarget
/// repeats the first nine members here with the same DispIds and signatures.
/// </summary>
[ComImport]
[Guid("8BEBB8D7-2D58-48C5-9CA2-BD28C9E74AEE")]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
internal interface ISapScreenTarget
{
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32024)]
	void SetFocus();

	/// <summary>
	/// On is marshalled as a VARIANT_BOOL, the default for bool in COM interfaces. InnerObject is
	/// an optional VARIANT that callers may leave out.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32039)]
	sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(31194)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32068)]
	void ShowContextMenu();

	/// <summary>
	/// Raise is an optional VARIANT, so callers can pass only the Id.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32029)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] object Raise);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32026)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

	/// <summary>
	/// This works like FindByName, but the type is passed as an integer rather than a string.
	/// FindAllByNameEx pairs with FindAllByName in the same way.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32034)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

	/// <summary>
	/// This returns a component collection instead of a single component, with the same string name
	/// and type arguments as FindByName.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32035)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32036)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

	/// <summary>
	/// This and the next two members are three ways to pick a context menu entry: by function code,
	/// by visible text, or by a position description string.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(34100)]
	void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(34101)]
	void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(34102)]
	void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32027)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponent FindByLabel([MarshalAs(UnmanagedType.BStr)] string Text, [MarshalAs(UnmanagedType.BStr)] string Type);

	/// <summary>
	/// FHidden hides this member from type-library browsers, but it can still be called through its
	/// DispId.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32605)]
	[TypeLibFunc(TypeLibFuncFlags.FHidden)]
	void ListNavigate([MarshalAs(UnmanagedType.BStr)] string NavType);
}
