/*
 * Declares a managed wrapper for a COM label coclass, whose extern members the runtime forwards to
 * the COM object. It shares SetFocus, Visualize, DumpState and ShowContextMenu with the HTML
 * viewer class under the same DispIds, and adds two list-property getters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace Interop.SAPFEWSELib {
	#region GuiLabelClass start
	/// <summary>
	/// Unlike the HTML viewer class, this one has no FCanCreate flag, so the type library does not
	/// mark the coclass as creatable.
	/// </summary>
	[Guid("C7DBBABB-A48D-4EBD-9BB4-05A3391A6C3B")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	internal class GuiLabelClass : ISapLabelTarget, GuiLabel {
		[DispId(32024)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern void SetFocus();
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		[DispId(32068)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern void ShowContextMenu();
		/// <summary>
		/// The property name goes out as a BSTR, and the result comes back as a BSTR marshaled to a
		/// managed string.
		/// </summary>
		[DispId(32103)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetListProperty([MarshalAs(UnmanagedType.BStr)] string Property);
		[DispId(32104)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetListPropertyNonRec([MarshalAs(UnmanagedType.BStr)] string Property);
	}
	#endregion // GuiLabelClass end
} // end of namespace Interop.SAPFEWSELib
