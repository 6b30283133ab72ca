/*
 * Binds the status-pane COM class through GuiStatusPane and ISapStatusPaneTarget. It exposes only
 * the four base members (SetFocus, Visualize, DumpState, ShowContextMenu), with the same dispatch
 * ids as the container classes above. It has no search or context-menu selectors.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("94A8E2C4-C87E-4FD8-A031-DB9025374DBF")]
	internal class GuiStatusPaneClass : ISapStatusPaneTarget, GuiStatusPane
	{
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32024)]
		public virtual extern void SetFocus();

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32039)]
		public virtual extern sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] [In] object InnerObject);

		/// <summary>
		/// DumpState takes InnerObject as a BSTR and returns a GuiCollection interface reference.
		/// Visualize, by contrast, takes its InnerObject as an optional VARIANT.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(31194)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] [In] string InnerObject);

		[MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
		[DispId(32068)]
		public virtual extern void ShowContextMenu();
	}
}
