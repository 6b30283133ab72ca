#pragma warning disable CS1591

namespace Interop.SAPFEWSELib
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;

	#region ISapColorSelectorTarget Interface
	/// <summary>
	/// The widest interface here: the four control members, the five lookup members, three context
	/// menu selectors and ChangeSelection. Members are matched by DispId, not by position, so
	/// reordering them is harmless. Editing a DispId, however, routes the call to a different
	/// member or makes the call fail.
	/// </summary>
	[ComImport]
	[Guid("040BE9E2-2698-4B84-823B-E67A674E0DDE")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	internal interface ISapColorSelectorTarget
	{
		/// <summary>
		/// DispId 32024 is the SetFocus identifier used by every interface in this namespace that
		/// declares SetFocus.
		/// </summary>
		[DispId(32024)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();
		/// <summary>
		/// InnerObject is marshalled as a VARIANT and marked optional, so callers may omit it; C#
		/// then passes Type.Missing for it. The sbyte result is handed back exactly as the COM side
		/// returns it.
		/// </summary>
		[DispId(32039)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
		/// <summary>
		/// Unlike Visualize, InnerObject here is marshalled as a BSTR string rather than a VARIANT.
		/// The returned interface pointer is wrapped as a GuiCollection.
		/// </summary>
		[DispId(31194)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		/// <summary>
		/// Takes no arguments and returns nothing, so any effect is visible only on the COM side.
		/// </summary>
		[DispId(32068)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();
		/// <summary>
		/// Id is sent as a BSTR, and the optional Raise goes as a VARIANT or Type.Missing when
		/// omitted. The result is typed as the general GuiComponent, so callers must cast it to a
		/// more specific interface themselves.
		/// </summary>
		[DispId(32029)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
		/// <summary>
		/// FindByName takes Type as a string, while FindByNameEx below takes it as an int. The two
		/// have separate DispIds (32026 and 32034), so they are distinct COM members.
		/// </summary>
		[DispId(32026)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32034)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		/// <summary>
		/// The FindAll variants mirror FindByName and FindByNameEx but return a
		/// GuiComponentCollection instead of a single component.
		/// </summary>
		[DispId(32035)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32036)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		/// <summary>
		/// The three context menu selectors use consecutive DispIds 34100 to 34102. Each passes a
		/// single BSTR: a function code, a text, or a position description.
		/// </summary>
		[DispId(34100)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
		[DispId(34101)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
		[DispId(34102)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
		/// <summary>
		/// ChangeSelection uses DispId 1, far outside the 3xxxx range of the shared members. Its
		/// int argument is passed unchanged.
		/// </summary>
		[DispId(1)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ChangeSelection(int i);
	}
	#endregion

	#region ISapComboBoxTarget Interface
	/// <summary>
	/// Exposes only the four control members plus SetKeySpace, so no lookup members can be called
	/// through this interface.
	/// </summary>
	[ComImport]
	[Guid("B7502C30-6998-426D-B41C-D37B3D42C740")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	internal interface ISapComboBoxTarget
	{
		[DispId(32024)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();
		[DispId(32039)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
		[DispId(31194)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		[DispId(32068)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();
		/// <summary>
		/// SetKeySpace (DispId 32303) takes no arguments and appears only in this interface.
		/// </summary>
		[DispId(32303)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetKeySpace();
	}
	#endregion

	#region ISapConnectionTarget Interface
	/// <summary>
	/// One of the two public interfaces here, usable outside the assembly. It pairs FindById with
	/// the two members that close a session or the connection.
	/// </summary>
	[ComImport]
	[Guid("353E0825-73D6-4E24-9722-F0DA9AC6CCC0")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface ISapConnectionTarget
	{
		/// <summary>
		/// Uses the same DispId 32029 and parameter marshalling as FindById on the control
		/// interfaces.
		/// </summary>
		[DispId(32029)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
		/// <summary>
		/// The session Id is sent as a BSTR; nothing here checks it before the call.
		/// </summary>
		[DispId(32811)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void CloseSession([MarshalAs(UnmanagedType.BStr)] string Id);
		[DispId(32831)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void CloseConnection();
	}
	#endregion

	#region ISapContainerTarget Interface
	/// <summary>
	/// The narrowest interface: only FindById, for objects that are searched by id but not focused
	/// or highlighted through this type.
	/// </summary>
	[ComImport]
	[Guid("5F0AFDC9-3E07-43E3-8F51-BA6CFE9FA189")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	internal interface ISapContainerTarget
	{
		[DispId(32029)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
	}
	#endregion

	#region ISapContextMenuTarget Interface
	/// <summary>
	/// Combines the four control members and the five lookup members with Select.
	/// </summary>
	[ComImport]
	[Guid("6A16F08E-1100-41E8-BCB2-C399A02B5DB2")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	internal interface ISapContextMenuTarget
	{
		[DispId(32024)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();
		[DispId(32039)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
		[DispId(31194)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		[DispId(32068)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();
		[DispId(32029)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
		[DispId(32026)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32034)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		[DispId(32035)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32036)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		/// <summary>
		/// Select (DispId 33300) takes no arguments and is declared only on this interface.
		/// </summary>
		[DispId(33300)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void Select();
	}
	#endregion

	#region ISapControlTarget Interface
	/// <summary>
	/// Public interface holding just the four control members that the other control-style
	/// interfaces repeat with identical DispIds.
	/// </summary>
	[ComImport]
	[Guid("64738F6D-ABCA-458B-BC82-E37408AD9CEE")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface ISapControlTarget
	{
		[DispId(32024)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();
		[DispId(32039)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
		[DispId(31194)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		/// <summary>
		/// ShowContextMenu keeps DispId 32068 here, matching every other declaration of it.
		/// </summary>
		[DispId(32068)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();
	}
	#endregion

	#region ISapCustomContainerTarget Interface
	/// <summary>
	/// Declares exactly the same members and DispIds as ISapCustomControlTarget. The two differ
	/// only in name and GUID.
	/// </summary>
	[ComImport]
	[Guid("BAC87EF3-8352-4F69-814E-7084C1101224")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	internal interface ISapCustomContainerTarget
	{
		[DispId(32024)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();
		[DispId(32039)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
		[DispId(31194)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		[DispId(32068)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();
		/// <summary>
		/// The lookup members keep DispIds 32029, 32026, 32034, 32035 and 32036, as in the other
		/// interfaces.
		/// </summary>
		[DispId(32029)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
		[DispId(32026)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32034)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		[DispId(32035)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32036)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
	}
	#endregion

	#region ISapCustomControlTarget Interface
	/// <summary>
	/// Identical member list to ISapCustomContainerTarget, with its own GUID. A change to one
	/// member list should be weighed against the other.
	/// </summary>
	[ComImport]
	[Guid("E4871E5C-4AF2-4FE9-9AB8-F0C967FBD35A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	internal interface ISapCustomControlTarget
	{
		[DispId(32024)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void SetFocus();
		[DispId(32039)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
		[DispId(31194)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
		[DispId(32068)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void ShowContextMenu();
		[DispId(32029)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
		[DispId(32026)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		[DispId(32034)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
		[DispId(32035)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
		/// <summary>
		/// FindAllByNameEx closes the lookup group. Like FindByNameEx, it passes Type as an int
		/// rather than a string.
		/// </summary>
		[DispId(32036)]
		[MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
	}
	#endregion
}
