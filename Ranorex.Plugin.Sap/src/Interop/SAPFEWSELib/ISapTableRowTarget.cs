/*
 * Wraps a component collection reached through IDispatch; Item, at DispId 0, is the default member
 * and takes a VARIANT index, and ElementAt takes an integer position only.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Interop.SAPFEWSELib
{
	[ComImport()]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[GuidAttribute("61F9FC28-5278-4A02-8DD7-06DA5A035EE5")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Item")]
	internal interface ISapTableRowTarget
	{
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent Item([MarshalAs(UnmanagedType.Struct)] object Index);


		[DispId(33102)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent ElementAt(int Index);
	}
}
