/*
 * Binds the stage COM class through GuiStage and ISapStageTarget. It exposes the shared container,
 * search and context-menu members, plus three item operations that take string identifiers. Every
 * member is an extern InternalCall. Arguments are marshalled to BSTRs or VARIANTs, and the call is
 * dispatched by id to the native object, which holds all the state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
	/// <summary>
	/// The class is declared as a creatable coclass. ClassInterfaceType.None means it is reached
	/// only through the two listed interfaces.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[Guid("C4A6BAED-0B69-4832-BC89-6811EE57CBF5")]
	[ClassInterface(ClassInterfaceType.None)]
	internal class GuiStageClass : ISapStageTarget, GuiStage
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

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(34100)]
		public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] [In] string FunctionCode);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(34101)]
		public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] [In] string Text);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(34102)]
		public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] [In] string PositionDesc);

		/// <summary>
		/// Dispatch ids 1 to 3 are scoped to this class's own interface and overlap GuiSplitClass's
		/// SetRowSize, GetRowSize and SetColSize. The item is named by strId, sent as a BSTR.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(1)]
		public virtual extern void DoubleClick([MarshalAs(UnmanagedType.BStr)] [In] string strId);

		/// <summary>
		/// This takes the same strId form as DoubleClick and returns nothing, so any failure can
		/// only surface from the COM side.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(2)]
		public virtual extern void ContextMenu([MarshalAs(UnmanagedType.BStr)] [In] string strId);

		/// <summary>
		/// All items are passed in one BSTR, strItems, rather than as an array, so the caller must
		/// pack them into a single string.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(3)]
		public virtual extern void SelectItems([MarshalAs(UnmanagedType.BStr)] [In] string strItems);
	}
}
