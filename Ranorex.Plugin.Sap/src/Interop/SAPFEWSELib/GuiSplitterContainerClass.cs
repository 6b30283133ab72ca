/*
 * Binds the splitter-container COM class through GuiSplitterContainer and
 * ISapSplitterContainerTarget. It offers the common focus, visualize, dump and search members plus
 * the three context-menu selectors. Each member is an extern InternalCall routed to the native
 * object by its dispatch id. The managed class keeps no fields, so no call order is imposed here.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
	/// <summary>
	/// No TypeLibType flag is declared here, unlike GuiSplitClass and GuiStageClass.
	/// </summary>
	[ComImport]
	[Guid("F8BF05B6-922C-4B06-AEC7-F91D86796C75")]
	[ClassInterface(ClassInterfaceType.None)]
	internal class GuiSplitterContainerClass : ISapSplitterContainerTarget, GuiSplitterContainer
	{
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32024)]
		public virtual extern void SetFocus();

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
		/// The attributes here are listed in a different order from the neighbouring FindById
		/// declarations. Attribute order has no effect on binding or marshalling.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(32029)]
		public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] [In] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object Raise);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32026)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] [In] string Name, [MarshalAs(UnmanagedType.BStr)] [In] string Type);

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
		/// These three selectors carry ids 34100 to 34102, the same as on the split and stage
		/// classes. Each passes its one string argument as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(34100)]
		public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] [In] string FunctionCode);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(34101)]
		public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] [In] string Text);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(34102)]
		public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] [In] string PositionDesc);
	}
}
