/*
 * Declares five COM class wrappers for SAP GUI scripting components: a context menu, a custom
 * control, a dialog shell, and 2D and 3D viewers. Each class is marked ComImport with a fixed
 * class GUID, so the runtime backs an instance with a COM object and forwards each extern
 * InternalCall method to it; no method has a managed body. All five declare the same nine members
 * (focus, visualization, state dump, context menu and the Find family) under identical dispatch
 * ids. The custom control adds nothing to these; the context menu adds Select, the dialog shell
 * adds Close, and the two viewers add context-menu item selection. Strings cross the boundary as
 * BSTRs, optional object arguments as VARIANTs, and returned components as COM interface pointers.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib;

/// <summary>
/// The Guid must equal the class id of the COM class; if it changes, the wrapper binds to a
/// different class or none. ClassInterfaceType.None means no class interface is generated for this
/// type, so its members are reached through the two interfaces it lists.
/// </summary>
[ComImport]
[Guid("CB27E626-4DB6-4B06-A91B-486DB1BC11B4")]
[ClassInterface(ClassInterfaceType.None)]
internal class GuiContextMenuClass : ISapContextMenuTarget, GuiContextMenu
{
    /// <summary>
    /// Dispatch id 32024 is reused for SetFocus in every class in this file. Each DispId must equal
    /// the id the COM server assigns; a wrong number sends the call to a different member or makes
    /// it fail.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32024)]
    public virtual extern void SetFocus();

    /// <summary>
    /// InnerObject is marshaled as a VARIANT and marked Optional, so the caller may leave it out.
    /// The result comes back as a signed byte rather than a bool.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32039)]
    public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);

    /// <summary>
    /// Unlike in Visualize, InnerObject here is a required string passed as a BSTR. The result is a
    /// COM interface pointer that the runtime wraps for managed use.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(31194)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    /// <summary>
    /// Takes no arguments and returns nothing; it has dispatch id 32068 in all five classes.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32068)]
    public virtual extern void ShowContextMenu();

    /// <summary>
    /// Raise is an optional VARIANT, so callers may pass only Id. The result is typed as the
    /// general GuiComponent interface, so code that needs a specific control type has to cast it.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32029)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32026)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    /// <summary>
    /// The Ex variant takes the type as an int instead of the BSTR taken by FindByName. Otherwise
    /// it has the same name argument and the same return type.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32034)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    /// <summary>
    /// Returns a collection of components instead of a single one. Dispatch ids 32035 and 32036
    /// pair with the single-result lookups 32026 and 32034.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32035)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32036)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    /// <summary>
    /// Select is declared only on the context menu class, under dispatch id 33300.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(33300)]
    public virtual extern void Select();
}

/// <summary>
/// Declares only the nine shared members, with the same dispatch ids as the context menu class. It
/// has no Select and no members of its own. The different attribute order has no effect.
/// </summary>
[ComImport]
[ClassInterface(ClassInterfaceType.None)]
[Guid("4A1A384F-1FAB-40C4-BC48-149F0F541887")]
internal class GuiCustomControlClass : ISapCustomControlTarget, GuiCustomControl
{
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32024)]
    public virtual extern void SetFocus();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32039)]
    public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(31194)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32068)]
    public virtual extern void ShowContextMenu();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32029)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32026)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32034)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32035)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32036)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
}

/// <summary>
/// Declares the nine shared members plus Close, so a dialog shell can be searched and dumped like
/// the other components.
/// </summary>
[ComImport]
[Guid("41BEDBDB-4BB7-4349-A7D1-DE66DBC5F62E")]
[ClassInterface(ClassInterfaceType.None)]
internal class GuiDialogShellClass : ISapDialogShell, GuiDialogShell
{
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32024)]
    public virtual extern void SetFocus();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32039)]
    public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(31194)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32068)]
    public virtual extern void ShowContextMenu();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32029)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32026)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32034)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32035)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32036)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    /// <summary>
    /// Close has dispatch id 32414 and is declared only on this class.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32414)]
    public virtual extern void Close();
}

/// <summary>
/// TypeLibTypeFlags.FCanCreate marks the type as creatable in its type library metadata. Only the
/// two viewer classes carry this flag; the other three classes lack it.
/// </summary>
[ComImport]
[Guid("A01D92AE-4970-45C3-8789-2258B7603ED8")]
[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
internal class GuiEAIViewer2DClass : ISapEAIViewer2DTarget, GuiEAIViewer2D
{
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32024)]
    public virtual extern void SetFocus();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32039)]
    public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(31194)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32068)]
    public virtual extern void ShowContextMenu();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32029)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32026)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32034)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32035)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32036)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    /// <summary>
    /// These three methods select a context menu item by a function code, by its text or by a
    /// position description. They use the consecutive dispatch ids 34100 to 34102, and each takes
    /// its key as a BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34100)]
    public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34101)]
    public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

    /// <summary>
    /// PositionDesc is handed to the COM server unchanged as a string; no parsing happens on the
    /// managed side.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34102)]
    public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

    /// <summary>
    /// annotationTextRequest uses dispatch id 14, far below the 3xxxx range of the other members.
    /// It is declared only on the 2D viewer.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(14)]
    public virtual extern void annotationTextRequest([MarshalAs(UnmanagedType.BStr)] string strText);
}

/// <summary>
/// Declares the same members and dispatch ids as the 2D viewer except annotationTextRequest, and
/// has its own class GUID.
/// </summary>
[ComImport]
[Guid("D4D37536-C1B7-41DB-A54D-C3FC53D8887E")]
[ClassInterface(ClassInterfaceType.None)]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
internal class GuiEAIViewer3DClass : ISapEAIViewer3DTarget, GuiEAIViewer3D
{
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32024)]
    public virtual extern void SetFocus();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32039)]
    public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(31194)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32068)]
    public virtual extern void ShowContextMenu();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32029)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32026)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32034)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32035)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(32036)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    /// <summary>
    /// The three selection methods keep the dispatch ids 34100 to 34102 used by the 2D viewer.
    /// These ids have to stay in step with the 3D viewer's own COM dispatch table.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34100)]
    public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34101)]
    public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(34102)]
    public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
}
