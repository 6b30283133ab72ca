/*
 * Declares a late-bound COM view of a title bar object from the SAPFEWSELib library. Through it,
 * managed code can set focus, toggle visualization, dump state, open the context menu and look up
 * child components. The interface is dispatch-only, so each call is routed through
 * IDispatch::Invoke by its DispId rather than by the member's position. These DispIds are the same
 * ones used by the matching members of the two toolbar target interfaces.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib {
	/// <summary>
	/// The Guid is the identity checked when a COM object wrapper is cast to this interface.
	/// ComImport means the members have no managed body and every call goes to the COM object.
	/// </summary>
	[global::System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[global::System.Runtime.InteropServices.TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[global::System.Runtime.InteropServices.Guid("2A97E36C-F123-48BA-A3D8-E233398F71C6")]
	[global::System.Runtime.InteropServices.ComImport]
	internal interface ISapTitleBarTarget {
		[global::System.Runtime.InteropServices.DispId(32024)]
		[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();

		/// <summary>
		/// InnerObject is marshalled as a VARIANT and may be left out by callers. The one-byte
		/// signed result is passed back unchanged.
		/// </summary>
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional][MarshalAs(UnmanagedType.Struct)] object InnerObject);

		/// <summary>
		/// The InnerObject text goes across as a BSTR, and the returned interface pointer is
		/// wrapped as a GuiCollection.
		/// </summary>
		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

		[DispId(32068)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();

		/// <summary>
		/// Id goes across as a BSTR and the optional Raise as a VARIANT. The result is a single
		/// component wrapped as GuiComponent.
		/// </summary>
		[DispId(32029)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional][MarshalAs(UnmanagedType.Struct)] object Raise);

		/// <summary>
		/// This lookup and FindByNameEx differ only in taking the type as text or as an integer.
		/// Each has its own DispId.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(32026)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[DispId(32034)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		/// <summary>
		/// Returns every match as a GuiComponentCollection rather than a single component.
		/// </summary>
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(32035)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[DispId(32036)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
	}
}
