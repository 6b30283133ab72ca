/*
 * Declares the dispatch interface for a table control, combining the common focus, highlight, dump
 * and search calls with calls for column order, layout, row access, column selection and cell
 * lookup. Calls are late bound by DispId, so the shared members reuse the same DispIds as the
 * other interfaces here and resolve against whatever object the COM server returns.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
	[ComImport()]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("FB250714-ECA0-4379-83B0-F27A9605B46B")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	internal interface ISapTableControlTarget
	{
		[DispId(32024)]
		void SetFocus();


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


		/// <summary>
		/// Permutation is sent as a BSTR; its format is decided by the server and is not checked on
		/// this side.
		/// </summary>
		[DispId(33405)]
		void ReorderTable([MarshalAs(UnmanagedType.BStr)] string Permutation);


		[DispId(33406)]
		void ConfigureLayout();


		[DispId(33407)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiTableRow GetAbsoluteRow(int Index);


		[DispId(33408)]
		void SelectAllColumns();


		[DispId(33414)]
		void DeselectAllColumns();


		/// <summary>
		/// Row and Column are passed as 32-bit integers, and the cell comes back as an interface
		/// pointer wrapped for managed use.
		/// </summary>
		[DispId(33415)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiVComponent GetCell(int Row, int Column);
	}
}
