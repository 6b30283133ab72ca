/*
 * Declares a managed wrapper for the COM coclass whose class ID is given below, standing for an
 * HTML viewer control in the SAP GUI scripting layer. No method has a managed body: the runtime
 * forwards each call to the underlying COM object. The DispId on each member selects it when the
 * object is reached through dispatch. The class implements ISapHTMLViewer and GuiHTMLViewer, and
 * its Find methods hand back other components as GuiComponent or GuiComponentCollection.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
namespace Interop.SAPFEWSELib {
	#region GuiHTMLViewerClass start
	/// <summary>
	/// The GUID is the COM class ID used to bind this type, and FCanCreate marks the coclass as
	/// creatable in the type library. ClassInterfaceType.None means no extra class interface is
	/// generated, so only the two listed interfaces are exposed.
	/// </summary>
	[Guid("DEB53ADF-D4B4-49CF-ACED-3304012FF27F")]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	internal class GuiHTMLViewerClass : ISapHTMLViewer, GuiHTMLViewer {
		[DispId(32024)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern void SetFocus();
		/// <summary>
		/// InnerObject is an optional object marshaled as a VARIANT; when a caller omits it, C#
		/// passes Type.Missing, which COM receives as a missing parameter.
		/// </summary>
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
		/// Raise is likewise an optional VARIANT, while Id travels as a BSTR.
		/// </summary>
		[DispId(32029)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
		[DispId(32026)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		/// <summary>
		/// The Ex forms take the type as an int instead of a string name, and the FindAll forms
		/// return a collection rather than one component.
		/// </summary>
		[DispId(32034)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		[DispId(32035)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32036)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		/// <summary>
		/// These three members pick a context-menu entry by function code, by visible text, or by a
		/// position description string.
		/// </summary>
		[DispId(34100)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
		[DispId(34101)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
		[DispId(34102)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
		/// <summary>
		/// DispIds 1 and 3 lie outside the 3xxxx range used by the members this class shares with
		/// the label class.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern void SapEvent([MarshalAs(UnmanagedType.BStr)] string FrameName, [MarshalAs(UnmanagedType.BStr)] string PostData, [MarshalAs(UnmanagedType.BStr)] string Url);
		[DispId(3)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		public virtual extern void ContextMenu();
	}
	#endregion // GuiHTMLViewerClass end
} // end of namespace Interop.SAPFEWSELib
