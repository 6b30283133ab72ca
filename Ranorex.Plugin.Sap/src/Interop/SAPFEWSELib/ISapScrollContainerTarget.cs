/*
 * Declares a late-bound COM dispatch interface with nine members, each invoked through IDispatch
 * by its DispId. Every member has the same DispId and signature as its counterpart in
 * ISapScreenTarget, so the same dispatch numbers work on either target. Unlike that interface, it
 * has no members for selecting context menu items, finding by label or navigating lists.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

[ComImport]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
[Guid("04CDD9A8-1CC5-42CD-A381-8EDAE68B75F9")]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
internal interface ISapScrollContainerTarget
{
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32024)]
	void SetFocus();

	/// <summary>
	/// InnerObject is an optional VARIANT and may be omitted. On is marshalled as a VARIANT_BOOL.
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
	/// Raise is an optional VARIANT, so a lookup can pass just the Id string.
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
	/// The Ex lookups here take the component type as an integer, while FindByName and
	/// FindAllByName take it as a BSTR string.
	/// </summary>
	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32034)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32035)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

	[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
	[DispId(32036)]
	[return: MarshalAs(UnmanagedType.Interface)]
	GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
}
