/*
 * Binds COM classes of the SAPFEWSELib scripting library to .NET types that the plug-in calls on
 * chart, scroll-container, session and shell objects. Each class is a ComImport type named by a
 * class GUID and exposes no class interface of its own. Each class declares only extern methods
 * whose bodies the runtime supplies, so no managed state sits between a call and the COM object.
 * The chart, scroll-container and shell classes share one set of component calls. The chart and
 * shell classes add three context-menu selectors, while the session class carries commands that
 * act on a whole session instead. The scrollbar enum holds plain integer kinds.
 */
namespace Interop.SAPFEWSELib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;


    /// <summary>
    /// Constructing this class with new asks COM to create the object registered under its GUID.
    /// FCanCreate records that the type library allows that; the scroll-container, session and
    /// shell classes below do not carry the flag. ClassInterfaceType.None means callers reach the
    /// object only through the interfaces it implements.
    /// </summary>
    [ComImport(), Guid("A40A517F-1520-4106-9815-C8828905F6B3"), TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None)]
    internal class GuiSapChartClass : ISapChartTarget, GuiSapChart
    {
        /// <summary>
        /// Dispatch IDs in this file are written in hex. 0x7d18 is 32024, the value the text-edit,
        /// title-bar and toolbar classes give SetFocus in decimal, and each shared member keeps one
        /// ID in every class shown.
        /// </summary>
        [DispId(0x7d18), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetFocus();
        /// <summary>
        /// On is a plain bool, which COM calls marshal as VARIANT_BOOL by default. InnerObject is
        /// an optional VARIANT (UnmanagedType.Struct on object), so it may be omitted. The result
        /// comes back as a signed byte, not a bool.
        /// </summary>
        [DispId(0x7d27), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);
        /// <summary>
        /// Takes the inner-object name as a BSTR and returns a GuiCollection, which the caller
        /// walks through Count and the default Item member; 0x79da is 31194.
        /// </summary>
        [DispId(0x79da), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        /// <summary>
        /// Takes no arguments. The three SelectContextMenuItem variants at 0x8534 to 0x8536 name an
        /// entry as a function code, as text or as a position description, each passed as a BSTR.
        /// </summary>
        [DispId(0x7d44), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ShowContextMenu();
        /// <summary>
        /// Returns a single GuiComponent. That interface declares no members, so the caller has to
        /// cast the result to a more specific interface before using it. Raise is an optional
        /// VARIANT.
        /// </summary>
        [DispId(0x7d1d), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        /// <summary>
        /// Name and type are both BSTRs here, while FindByNameEx below takes the type as an int
        /// code; both return one component.
        /// </summary>
        [DispId(0x7d1a), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d22), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        /// <summary>
        /// The FindAll forms take the same arguments as their single-result counterparts but return
        /// a GuiComponentCollection. It is the one interface in the library declarations that
        /// carries its own interface ID rather than IDispatch's.
        /// </summary>
        [DispId(0x7d23), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d24), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        /// <summary>
        /// 0x8534 is 34100; the three selectors use 34100, 34101 and 34102, here and in the shell
        /// and text-edit classes alike.
        /// </summary>
        [DispId(0x8534), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8535)]
        public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8536)]
        public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
    }

    [ComImport(), Guid("52BDF81C-A7AD-4BE9-883A-3F985A23448E"), ClassInterface(ClassInterfaceType.None)]
    internal partial class GuiScrollContainerClass : ISapScrollContainerTarget, GuiScrollContainer
    {
        /// <summary>
        /// Has the same component calls and IDs as the chart class, but none of its context-menu
        /// selectors and no FCanCreate flag.
        /// </summary>
        [DispId(0x7d18), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetFocus();
        [DispId(0x7d27), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x79da)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d44)]
        public virtual extern void ShowContextMenu();
        /// <summary>
        /// 0x7d1d is the ID that the session class and ISapWindowTarget also give FindById, so this
        /// lookup is the same dispatch call whichever of these objects receives it.
        /// </summary>
        [DispId(0x7d1d), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d1a)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d22), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        [DispId(0x7d23), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d24), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
    }

    /// <summary>
    /// The values are implicit: Unknown is 0, Vertical 1 and Horizontal 2. Since 0 is also
    /// default(GuiScrollbarType), an unset field reads as Unknown, and inserting or reordering
    /// members changes the integer each name stands for.
    /// </summary>
    [Guid("03E10CB7-E03F-4E79-8E40-E25643F4B726")]
    internal enum GuiScrollbarType
    {
        GuiScrollbarTypeUnknown,
        GuiScrollbarTypeVertical,
        GuiScrollbarTypeHorizontal
    }

    [ComImport(), ComSourceInterfaces(typeof(ISapSessionEvents)), Guid("1E70A092-97C2-4E7F-95AD-163086338A5D"), ClassInterface(ClassInterfaceType.None)]
    internal partial class GuiSessionClass : ISapSessionTarget, GuiSession, ISapSessionEvents_Event
    {
        /// <summary>
        /// The session takes lookups by ID under the same 0x7d1d as the component classes. It has
        /// no name-based Find calls, so a search at this level goes through FindById or
        /// FindByPosition.
        /// </summary>
        [DispId(0x7d1d), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
        /// <summary>
        /// Takes one BSTR command. SendCommandAsync under the next ID, 0x8026, takes the same
        /// argument.
        /// </summary>
        [DispId(0x8025), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SendCommand([MarshalAs(UnmanagedType.BStr)] string Command);
        /// <summary>
        /// Returns nothing, so this call does not hand back the session it creates.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x802c)]
        public virtual extern void CreateSession();
        /// <summary>
        /// Takes the transaction as a BSTR, while EndTransaction takes none, so this wrapper keeps
        /// no state linking the two calls.
        /// </summary>
        [DispId(0x8029), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void StartTransaction([MarshalAs(UnmanagedType.BStr)] string Transaction);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x802a)]
        public virtual extern void EndTransaction();
        /// <summary>
        /// Takes an int key code, the same type ISapWindowTarget.SendVKey takes, and returns a BSTR
        /// describing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8031)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetVKeyDescription(int VKey);
        /// <summary>
        /// FHidden is only a type-library flag; the C# compiler does not hide the member, so it is
        /// called like the others.
        /// </summary>
        [DispId(0x8026), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SendCommandAsync([MarshalAs(UnmanagedType.BStr)] string Command);
        [DispId(0x8027), TypeLibFunc(TypeLibFuncFlags.FHidden), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SendMenu([MarshalAs(UnmanagedType.BStr)] string Item);
        [TypeLibFunc(TypeLibFuncFlags.FHidden), DispId(0x8030), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RunScriptControl([MarshalAs(UnmanagedType.BStr)] string Text, int nLanguage);
        /// <summary>
        /// Returns a GuiCollection rather than one component, so one point can yield several
        /// entries, read through Count and Item. x and y are ints and Raise is an optional VARIANT.
        /// </summary>
        [DispId(0x8032), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection FindByPosition(int x, int y, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x82f5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetIconResourceName([MarshalAs(UnmanagedType.BStr)] string Text);
        /// <summary>
        /// Takes and returns the number as a BSTR, so no numeric parsing happens on the .NET side.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x82f6)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string AsStdNumberFormat([MarshalAs(UnmanagedType.BStr)] string Number);
        [DispId(0x8039), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ClearErrorList();
        /// <summary>
        /// Locking and unlocking are separate void calls with no field in this class to track them.
        /// A caller that locks therefore has to call UnlockSessionUI itself, on its failure paths
        /// as well.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x803a)]
        public virtual extern void LockSessionUI();
        [DispId(0x803b), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void UnlockSessionUI();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x803c)]
        public virtual extern void EnableJawsEvents();
    }

    [ComImport(), ClassInterface(ClassInterfaceType.None), Guid("91F2A233-AF43-48EE-ACAD-CB89965C700D")]
    internal partial class GuiShellClass : ISapShell, GuiShell
    {
        /// <summary>
        /// Has the same members and IDs as the chart class, including the three context-menu
        /// selectors, but not its FCanCreate flag.
        /// </summary>
        [DispId(0x7d18), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetFocus();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d27)]
        public virtual extern sbyte Visualize(bool On, [MarshalAs(UnmanagedType.Struct), Optional] object InnerObject);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x79da)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        [DispId(0x7d44), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void ShowContextMenu();
        [DispId(0x7d1d), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.Struct), Optional] object Raise);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d1a)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d22), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x7d23)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(0x7d24), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        /// <summary>
        /// Function code, text and position description all travel as BSTRs, under the same 0x8534
        /// to 0x8536 IDs as the chart class.
        /// </summary>
        [DispId(0x8534), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
        [DispId(0x8535), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x8536)]
        public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
    }
}
