/*
 * Binds the COM class identified by the GUID below, so that code holding a GuiSimpleContainer or
 * ISapSimpleContainerTarget reference calls straight into the native object. The class has no
 * managed bodies and no fields. Every member is extern with InternalCall, so the runtime forwards
 * each call to the COM object and marshals the arguments on the way. Strings travel as BSTRs,
 * optional arguments as VARIANTs, and returned components as COM interface references. All state
 * lives in the COM object, so calls can come in any order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
	/// <summary>
	/// With ClassInterfaceType.None no class interface is generated. COM clients see this object
	/// only through the two listed interfaces, and each extern member binds to the matching member
	/// of one of them.
	/// </summary>
	[ComImport]
	[Guid("4F2221C4-2E47-447B-8DBA-BD05FF3473DD")]
	[ClassInterface(ClassInterfaceType.None)]
	internal class GuiSimpleContainerClass : ISapSimpleContainerTarget, GuiSimpleContainer
	{
		/// <summary>
		/// The dispatch id is the number a late-bound IDispatch caller uses to invoke the member.
		/// The same ids (32024, 32039, 31194, 32068, 32029 and so on) repeat on the sibling classes
		/// in this namespace, so renumbering one breaks late-bound calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32024)]
		public virtual extern void SetFocus();

		/// <summary>
		/// On is passed as a bool. InnerObject is optional and goes across as a VARIANT, so callers
		/// may leave it out. The result comes back as the signed byte declared, with no conversion.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32039)]
		public virtual extern sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object InnerObject);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(31194)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] [In] string InnerObject);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32068)]
		public virtual extern void ShowContextMenu();

		/// <summary>
		/// Raise is optional and marshalled as a VARIANT. The match comes back wrapped as a
		/// GuiComponent interface reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32029)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] [In] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object Raise);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32026)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] [In] string Name, [MarshalAs(UnmanagedType.BStr)] [In] string Type);

		/// <summary>
		/// This differs from FindByName only in that Type is an int rather than a BSTR.
		/// FindAllByName and FindAllByNameEx split the same way but return a
		/// GuiComponentCollection.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32034)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] [In] string Name, [In] int Type);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32035)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] [In] string Name, [MarshalAs(UnmanagedType.BStr)] [In] string Type);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32036)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] [In] string Name, [In] int Type);

		/// <summary>
		/// The property name goes in as a BSTR and the value returns as a BSTR.
		/// GetListPropertyNonRec has the identical signature, so the two are told apart only by
		/// dispatch ids 32103 and 32104.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32103)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetListProperty([MarshalAs(UnmanagedType.BStr)] [In] string Property);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32104)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetListPropertyNonRec([MarshalAs(UnmanagedType.BStr)] [In] string Property);
	}
}
