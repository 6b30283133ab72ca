/*
 * Declares a late-bound COM view of a toolbar control from the SAPFEWSELib library. It repeats the
 * shared focus, visualize, dump, context-menu and find members, with the same DispIds as the title
 * bar target. It adds members to select context-menu entries, press buttons, pick menu items and
 * read per-button properties. The per-button reads take an integer position, so a caller can walk
 * the buttons and query each one through the getters. Because dispatch is by DispId, renaming or
 * reordering members leaves calls intact, but changing a DispId sends the call to a different COM
 * member.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib {
	/// <summary>
	/// This Guid differs from those of the title bar and toolbar targets, so a cast to this
	/// interface only succeeds on objects that expose it.
	/// </summary>
	[global::System.Runtime.InteropServices.Guid("1959C6BC-7EF8-400C-81D5-F60D04C1A0ED")]
	[global::System.Runtime.InteropServices.InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[global::System.Runtime.InteropServices.TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[global::System.Runtime.InteropServices.ComImport]
	internal interface ISapToolbarControlTarget {
		[global::System.Runtime.InteropServices.DispId(32024)]
		[global::System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();

		/// <summary>
		/// InnerObject is an optional VARIANT, and the one-byte signed result is returned as is.
		/// </summary>
		[DispId(32039)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct)][Optional] object InnerObject);

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(31194)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

		[DispId(32068)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();

		/// <summary>
		/// Raise is an optional VARIANT argument, and the matched component is returned wrapped as
		/// GuiComponent.
		/// </summary>
		[DispId(32029)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct)][Optional] object Raise);

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(32026)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[DispId(32034)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(32035)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

		[return: MarshalAs(UnmanagedType.Interface)]
		[DispId(32036)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

		/// <summary>
		/// The three context-menu selectors use DispIds 34100 to 34102. They select an entry by
		/// function code, by visible text or by a position description string, and each string is
		/// sent as a BSTR.
		/// </summary>
		[DispId(34100)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

		[DispId(34101)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

		[DispId(34102)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

		/// <summary>
		/// The toolbar-specific members use small DispIds from 1 upward, separate from the 3xxxx
		/// range of the shared members.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void PressButton([MarshalAs(UnmanagedType.BStr)] string Id);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(2)]
		void PressContextButton([MarshalAs(UnmanagedType.BStr)] string Id);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(3)]
		void SelectMenuItem([MarshalAs(UnmanagedType.BStr)] string Id);

		/// <summary>
		/// The integer position goes in and the menu item id comes back as a BSTR converted to a
		/// managed string.
		/// </summary>
		[DispId(5)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetMenuItemIdFromPosition(int Pos);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(6)]
		void SelectMenuItemByText([MarshalAs(UnmanagedType.BStr)] string strText);

		/// <summary>
		/// Each of these getters takes the same integer ButtonPos. The id, icon, type, text and
		/// tooltip come back as BSTR strings.
		/// </summary>
		[DispId(8)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetButtonId(int ButtonPos);

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(9)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		string GetButtonIcon(int ButtonPos);

		[DispId(10)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		string GetButtonType(int ButtonPos);

		/// <summary>
		/// The enabled flag is returned as a one-byte signed value, not as a bool.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte GetButtonEnabled(int ButtonPos);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(12)]
		string GetButtonText(int ButtonPos);

		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(14)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		string GetButtonTooltip(int ButtonPos);

		/// <summary>
		/// DispId 13 is declared after DispId 14. Declaration order does not affect dispatch, so
		/// this still binds to the checked-state member. Like GetButtonEnabled, it returns a
		/// one-byte signed value.
		/// </summary>
		[DispId(13)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte GetButtonChecked(int ButtonPos);
	}
}
