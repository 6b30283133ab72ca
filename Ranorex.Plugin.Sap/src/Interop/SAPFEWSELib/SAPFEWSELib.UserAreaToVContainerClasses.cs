/*
 * Declares managed bindings to objects of a COM GUI scripting library. Four classes are marked
 * ComImport, and their extern methods have no managed bodies, so the runtime forwards each call to
 * the wrapped COM object. Two interfaces declare the same kinds of members for dispatch-only
 * (IDispatch) calls. Each member is matched by its DispId, not by its name, so a call reaches the
 * COM member with that number. Several DispIds repeat across types: 32024, 32039, 31194 and 32068
 * appear on every type except GuiUtilsClass. Strings cross as BSTRs, optional object arguments as
 * VARIANTs, and returned objects as COM interface pointers wrapped by the runtime.
 */
namespace Interop.SAPFEWSELib
{
	
	
	/// <summary>
	/// Generated class GuiUserAreaClass
	/// </summary>
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.GuidAttribute("EBA99613-39DA-4F29-93E8-C75B20D0B0D1")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	internal partial class GuiUserAreaClass : ISapScreenTarget, GuiUserArea
	{
		
		/// <summary>
		/// The runtime sends SetFocus to the COM member with DispId 32024. Every type here that
		/// declares SetFocus uses the same number, so changing it in one place would make that type
		/// call a different COM member while the others stay as they are.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32024)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetFocus();
		
		/// <summary>
		/// Visualize takes a bool and an optional InnerObject marshalled as a VARIANT. A C# caller
		/// that leaves out InnerObject passes Type.Missing, which COM interop sends as an absent
		/// argument, not as null. The result is a signed byte, not a bool, so callers must test it
		/// as a number.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32039)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern sbyte Visualize(
					bool On, [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);
		
		/// <summary>
		/// DumpState sends InnerObject as a BSTR. The returned GuiCollection comes back as a COM
		/// interface pointer that the runtime wraps, so a caller holds that wrapper and not a
		/// managed collection.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(31194)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);
		
		/// <summary>
		/// ShowContextMenu takes no arguments and returns nothing. DispId 32068 is the same on
		/// every type that declares it.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32068)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ShowContextMenu();
		
		/// <summary>
		/// FindById sends Id as a BSTR, and Raise as an optional VARIANT that can be left out in
		/// the same way as InnerObject on Visualize. The result is typed only as GuiComponent, so
		/// callers cast it to a more specific interface. On a COM wrapper that cast queries the
		/// object and throws InvalidCastException if the object does not support the interface.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32029)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponent FindById(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, 
					[System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);
		
		/// <summary>
		/// FindByName passes both Name and Type as BSTRs. FindByNameEx (DispId 32034) takes Type as
		/// an int instead. They are separate COM members with their own DispIds, so picking one
		/// over the other changes which member runs, not just how the argument is marshalled.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32026)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByName(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, 
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Same lookup shape as FindByName, but Type is passed as a plain int with no conversion,
		/// so the caller must supply the numeric form the COM member expects.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32034)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByNameEx(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// FindAllByName declares a GuiComponentCollection result where FindByName declares a
		/// single GuiComponent. It pairs with FindByName by parameters, and FindAllByNameEx pairs
		/// with FindByNameEx the same way.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32035)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByName(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, 
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// FindAllByNameEx combines the int Type of FindByNameEx with the collection result of
		/// FindAllByName, under DispId 32036.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32036)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByNameEx(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// The three context-menu selection members use the consecutive DispIds 34100 to 34102 and
		/// differ only in the string they send. This one sends FunctionCode, the next sends Text,
		/// and the last sends PositionDesc, each as a BSTR.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34100)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SelectContextMenuItem(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FunctionCode);
		
		/// <summary>
		/// Selects by the item's text, sent as a BSTR under DispId 34101.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34101)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SelectContextMenuItemByText(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);
		
		/// <summary>
		/// Selects by a position description string, sent as a BSTR under DispId 34102.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34102)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SelectContextMenuItemByPosition(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string PositionDesc);
		
		/// <summary>
		/// Only this class declares FindByLabel. Its DispId 32027 sits among the other find members
		/// (32026, 32029 and 32034 to 32036), and like FindByName it sends Text and Type as BSTRs.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32027)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByLabel(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text, 
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);

		/// <summary>
		/// FHidden only hides ListNavigate from type-library browsers and does not stop calls, so
		/// managed code can call it like any other member. Only this type declares it, under DispId
		/// 32605, and NavType is sent as a BSTR.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32605)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[System.Runtime.InteropServices.TypeLibFuncAttribute(System.Runtime.InteropServices.TypeLibFuncFlags.FHidden)]
		public virtual extern void ListNavigate([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string NavType);
	}
	
	/// <summary>
	/// Generated class GuiUtilsClass
	/// </summary>
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.GuidAttribute("5C7C9C4D-3A89-4237-AE85-BDF459A70AEB")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	internal class GuiUtilsClass : ISapUtils, GuiUtils  {
		
		/// <summary>
		/// Because GuiUtilsClass is ComImport, constructing it with new asks COM to create the
		/// object whose CLSID is the class Guid. Its members use the contiguous DispIds 34200 to
		/// 34204. ShowMessageBox sends Title and Text as BSTRs and MsgIcon and MsgType as ints, and
		/// returns an int.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34200)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int ShowMessageBox(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Title, 
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text, 
					int MsgIcon, 
					int MsgType);
		
		/// <summary>
		/// OpenFile returns an int of the same type that CloseFile, Write and WriteLine take as
		/// File. A caller keeps this value and passes it back to those members. Nothing here checks
		/// the value before it is passed on.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34201)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern int OpenFile(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
		
		/// <summary>
		/// CloseFile takes the int File value and returns nothing. After it is called, that File
		/// value should not be passed to Write or WriteLine again.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34202)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void CloseFile(int File);
		
		/// <summary>
		/// Write sends Text as a BSTR together with the int File value from OpenFile, under DispId
		/// 34203.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34203)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void Write(
					int File, 
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);
		
		/// <summary>
		/// WriteLine has the same parameters as Write but is a separate COM member, DispId 34204.
		/// Swapping the two numbers would swap their behaviour with no compile error.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34204)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void WriteLine(
					int File, 
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);
	}
	
	/// <summary>
	/// Generated class GuiVComponentClass
	/// </summary>
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.GuidAttribute("7EE9D19F-1734-446C-86E6-63A8737A4B16")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	internal partial class GuiVComponentClass : ISapControlTarget, GuiVComponent  {
		
		/// <summary>
		/// GuiVComponentClass declares only the four members found on every type here except
		/// GuiUtilsClass: SetFocus, Visualize, DumpState and ShowContextMenu. Their DispIds 32024,
		/// 32039, 31194 and 32068 must match the other types' for the shared numbering to hold.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32024)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetFocus();
		
		/// <summary>
		/// Like Visualize on the other types, the optional InnerObject travels as a VARIANT and the
		/// result is a signed byte.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32039)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern sbyte Visualize(
					bool On, [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);
		
		/// <summary>
		/// DumpState returns a runtime-wrapped GuiCollection for the BSTR InnerObject, under the
		/// shared DispId 31194.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(31194)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);
		
		/// <summary>
		/// ShowContextMenu is the last member of this class. No context-menu selection members are
		/// declared on it.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32068)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ShowContextMenu();
	}
	
	/// <summary>
	/// Generated class GuiVContainerClass
	/// </summary>
	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	[System.Runtime.InteropServices.GuidAttribute("C0F23914-C75E-4769-B2D3-63D8EDF4B4D3")]
	[System.Runtime.InteropServices.ComImportAttribute()]
	internal partial class GuiVContainerClass : ISapVContainerTarget, GuiVContainer  {
		
		/// <summary>
		/// GuiVContainerClass adds the five find members to the four shared ones. Compared with
		/// GuiUserAreaClass it has no FindByLabel, ListNavigate or context-menu selection members.
		/// The DispIds still match that class one for one.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32024)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void SetFocus();
		
		/// <summary>
		/// Same Visualize binding as the other types: optional VARIANT InnerObject and a
		/// signed-byte result.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32039)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern sbyte Visualize(
					bool On, [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);
		
		/// <summary>
		/// DumpState here binds to DispId 31194, the same as every other type that declares it.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(31194)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiCollection DumpState(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);
		
		/// <summary>
		/// ShowContextMenu binds to the shared DispId 32068.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32068)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		public virtual extern void ShowContextMenu();
		
		/// <summary>
		/// FindById returns a GuiComponent wrapper for the BSTR Id. The optional Raise VARIANT may
		/// be omitted.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32029)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponent FindById(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, 
					[System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);
		
		/// <summary>
		/// Two-string lookup under DispId 32026, matching FindByName on GuiUserAreaClass.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32026)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByName(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, 
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Int-typed variant of FindByName under DispId 32034.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32034)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponent FindByNameEx(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// Returns a GuiComponentCollection wrapper instead of a single component, under DispId
		/// 32035.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32035)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByName(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, 
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Collection result with an int Type, under DispId 32036. It is the last member of this
		/// class.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32036)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		public virtual extern GuiComponentCollection FindAllByNameEx(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
	}
	
	/// <summary>
	/// Generated interface IChartTarget
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
	[System.Runtime.InteropServices.GuidAttribute("508B7B0F-3BF2-4EB2-8063-725AF84BA990")]
	[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	internal interface IChartTarget
	{
		
		/// <summary>
		/// IChartTarget is a dispatch-only interface, so every call goes through IDispatch with the
		/// member's DispId. Unlike a vtable interface, the order of declarations here does not
		/// affect which COM member runs; only the DispId and the argument list matter.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32024)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void SetFocus();
		
		/// <summary>
		/// Visualize on this interface mirrors the class declarations: bool On, an optional VARIANT
		/// InnerObject, and a signed-byte result.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32039)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);
		
		/// <summary>
		/// DumpState returns a wrapped GuiCollection for the BSTR InnerObject, under DispId 31194.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(31194)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiCollection DumpState([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);
		
		/// <summary>
		/// ShowContextMenu binds to DispId 32068, the same as on the classes.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32068)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void ShowContextMenu();
		
		/// <summary>
		/// FindById has the same signature and DispId as on the container classes.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32029)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindById([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);
		
		/// <summary>
		/// Two-string name lookup under DispId 32026.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32026)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindByName([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Int-typed name lookup under DispId 32034.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32034)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindByNameEx([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// Collection-returning name lookup under DispId 32035.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32035)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Collection-returning lookup with an int Type, under DispId 32036.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32036)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// Together with the next two members, this gives IChartTarget the same three context-menu
		/// selection members as GuiUserAreaClass, with the same DispIds, 34100 to 34102.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34100)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void SelectContextMenuItem([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FunctionCode);
		
		/// <summary>
		/// Sends the menu item text as a BSTR under DispId 34101.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34101)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByText(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);
		
		/// <summary>
		/// Sends a position description as a BSTR under DispId 34102.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(34102)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void SelectContextMenuItemByPosition(
					[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string PositionDesc);
		
		/// <summary>
		/// ValueChange uses DispId 1, outside the 3xxxx range of the shared members, and only this
		/// interface declares it. It takes eight arguments in fixed order. Series and Point are
		/// ints; XValue, YValue, Id and ZValue are BSTRs; DataChange is a signed byte; ChangeFlag
		/// is an int. Because dispatch arguments are matched by position, reordering these
		/// parameters would send values to the wrong slots.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(1)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void ValueChange(int Series, int Point, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string XValue, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string YValue, sbyte DataChange, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ZValue, int ChangeFlag);
	}
	
	/// <summary>
	/// Generated interface IGuiMenuTarget
	/// </summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.GuidAttribute("0E8B8743-2871-43AC-BCDE-EA4B48E57457")]
	[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	[System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
	internal interface IGuiMenuTarget
	{
		
		/// <summary>
		/// IGuiMenuTarget is also dispatch-only. It repeats the four shared members and the five
		/// find members, and adds Select. The order of its attributes differs from IChartTarget's,
		/// but that does not affect binding.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32024)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void SetFocus();
		
		/// <summary>
		/// Same Visualize contract as elsewhere: an omitted InnerObject is sent as a missing
		/// argument, and the result is a signed byte.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32039)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		sbyte Visualize(bool On, [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);
		
		/// <summary>
		/// DumpState under the shared DispId 31194, returning a wrapped GuiCollection.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(31194)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiCollection DumpState([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);
		
		/// <summary>
		/// ShowContextMenu under the shared DispId 32068. This interface declares no context-menu
		/// selection members.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32068)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void ShowContextMenu();
		
		/// <summary>
		/// FindById has the same signature and DispId 32029 as on IChartTarget.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32029)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindById([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, [System.Runtime.InteropServices.Optional()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);
		
		/// <summary>
		/// Two-string lookup under DispId 32026.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32026)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindByName([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Int-typed lookup under DispId 32034.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32034)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponent FindByNameEx([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// Collection-returning lookup under DispId 32035.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32035)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponentCollection FindAllByName([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
		
		/// <summary>
		/// Collection-returning lookup with an int Type, under DispId 32036.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(32036)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
		GuiComponentCollection FindAllByNameEx([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
		
		/// <summary>
		/// Select takes no arguments and returns nothing. Only this interface declares it, and
		/// DispId 33300 appears nowhere else here.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(33300)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
		void Select();
	}
}
