/*
 * Declares the dispatch-only COM members for an SAP check box. It reuses the dispatch ids for
 * SetFocus, Visualize, DumpState and ShowContextMenu that appear in the other interfaces here, and
 * adds two getters that take a property name and return a BSTR.
 */
#pragma warning disable 1591

namespace Interop.SAPFEWSELib
{
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// API for controlling SAP check-box objects.
	/// </summary>
	[ComImport()]
	[Guid("82C02371-6CD0-4D04-A903-178C98FFCD2A")]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	internal interface ISapCheckBoxTarget
	{
		[DispId(32024)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();

		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);

		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

		[DispId(32068)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();

		/// <summary>
		/// The property name goes in as a BSTR and the value comes back as a BSTR.
		/// </summary>
		[DispId(32103)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetListProperty([MarshalAs(UnmanagedType.BStr)] string Property);

		/// <summary>
		/// Has the same signature as GetListProperty, but its own DispId, 32104, so it is a
		/// separate dispatch call.
		/// </summary>
		[DispId(32104)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetListPropertyNonRec([MarshalAs(UnmanagedType.BStr)] string Property);
	}
}
