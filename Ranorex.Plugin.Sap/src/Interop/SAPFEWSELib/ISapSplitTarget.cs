/*
 * Declares a dispatch-only COM interface with the same SetFocus, Visualize, DumpState,
 * context-menu and child-lookup members as the shell interface, under the same DispIds, and adds
 * getters and setters for row and column sizes. Calls are late-bound through IDispatch by DispId,
 * so the numbers, not the method names, decide which server member runs.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
	/// <summary>
	/// ComImport means the runtime supplies the implementation, so the Guid must match the server's
	/// interface identifier.
	/// </summary>
	[Guid("A4AA73C5-8A4E-493E-A63B-C767F92B8A70")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	internal interface ISapSplitTarget
	{
		[DispId(32024)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();

		/// <summary>
		/// Visualize returns an sbyte and takes an optional InnerObject passed as a VARIANT.
		/// </summary>
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

		[DispId(32068)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();

		[DispId(32029)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] object Raise);

		[DispId(32026)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[DispId(32034)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		[DispId(32035)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[DispId(32036)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		/// <summary>
		/// Context-menu items can be chosen by function code, by text or by position description,
		/// all sent as BSTR strings.
		/// </summary>
		[DispId(34100)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

		[DispId(34101)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

		[DispId(34102)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

		/// <summary>
		/// The sizing members use DispIds 1 to 4, a separate range from the shared members above.
		/// Each row or column is addressed by an integer Id.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetRowSize(int Id, int Size);

		/// <summary>
		/// GetRowSize and GetColSize return the size held for the given Id and pair with the setter
		/// just above each of them.
		/// </summary>
		[DispId(2)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int GetRowSize(int Id);

		[DispId(3)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetColSize(int Id, int Size);

		[DispId(4)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		int GetColSize(int Id);
	}
}
