/*
 * Declares a late-bound COM view of a toolbar object from the SAPFEWSELib library. It exposes the
 * shared focus, visualization, state-dump, context-menu and child-lookup members with the same
 * DispIds as the title bar target. Calls are dispatched through IDispatch by DispId, so those
 * numbers, together with the Guid, form the binding.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib {
	/// <summary>
	/// The Guid identifies this interface when a COM object wrapper is cast to it. ComImport means
	/// every call is forwarded to the COM object.
	/// </summary>
	[global::System.Runtime.InteropServices.TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[global::System.Runtime.InteropServices.Guid("38F27F56-93E2-4F8B-9C70-0010FB827851")]
	[global::System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[global::System.Runtime.InteropServices.ComImport]
	internal interface ISapToolbarTarget {
		[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(32024)]
		void SetFocus();

		/// <summary>
		/// The optional InnerObject travels as a VARIANT, and the result is a one-byte signed
		/// value.
		/// </summary>
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional][MarshalAs(UnmanagedType.Struct)] object InnerObject);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(31194)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(32068)]
		void ShowContextMenu();

		/// <summary>
		/// Id is a BSTR and Raise is an optional VARIANT. The matched component is wrapped as
		/// GuiComponent.
		/// </summary>
		[DispId(32029)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional][MarshalAs(UnmanagedType.Struct)] object Raise);

		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(32026)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(32034)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		/// <summary>
		/// Returns all components matching the name and the textual type as a
		/// GuiComponentCollection. FindAllByNameEx takes the type as an integer instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(32035)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[DispId(32036)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
	}
}
