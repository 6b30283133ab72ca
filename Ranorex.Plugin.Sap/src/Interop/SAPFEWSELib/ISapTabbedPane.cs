/*
 * Declares a late-bound COM view of a tabbed pane, exposing focus, highlight, state dump, context
 * menu and child lookup calls. Each member is dispatched through IDispatch by its DispId, so those
 * numbers, not the member names or their order, have to match the COM server.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
	[ComImport()]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("9C5245E2-AC6C-4BAD-92A3-CE492B0C2538")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	internal interface ISapTabbedPane
	{
		[DispId(32024)]
		void SetFocus();

		/// <summary>
		/// InnerObject is marshaled as a VARIANT and may be left out; the interop layer then hands
		/// the server a missing-argument VARIANT in its place.
		/// </summary>
		[DispId(32039)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);

		[DispId(31194)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

		[DispId(32068)]
		void ShowContextMenu();

		[DispId(32029)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);

		[DispId(32026)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[DispId(32034)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		[DispId(32035)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);


		[DispId(32036)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
	}
}
