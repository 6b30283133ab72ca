/*
 * Exposes an indexable collection of components over IDispatch: Item carries DispId 0, the
 * dispatch default member, and accepts any VARIANT index, while ElementAt takes an integer
 * position.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace Interop.SAPFEWSELib
{
	[ComImport()]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Item")]
	[Guid("14A6F75F-799F-45D3-97E6-3F5035012E52")]
	internal interface ISapTableColumnTarget
	{
		[DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent Item([MarshalAs(UnmanagedType.Struct)] object Index);

		[DispId(33102)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent ElementAt(int Index);
	}
}
