/*
 * Declares a dispatch interface for a text field with focus, highlight, state dump and context
 * menu calls plus two list-property readers; each call goes through IDispatch by the DispId shown.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
	[ComImport()]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("B4D89EE3-6EFD-4F4C-9F42-AD42B71C8EB7")]
	internal interface ISapTextFieldTarget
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

		/// <summary>
		/// The two property readers differ on this side only in their DispId; both send the
		/// property name and receive the result as BSTR strings.
		/// </summary>
		[DispId(32103)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetListProperty([MarshalAs(UnmanagedType.BStr)] string Property);

		[DispId(32104)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetListPropertyNonRec([MarshalAs(UnmanagedType.BStr)] string Property);
	}
}
