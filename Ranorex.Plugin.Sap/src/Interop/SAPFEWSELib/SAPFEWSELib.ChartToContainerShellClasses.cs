/*
 * Declares managed classes bound to COM classes of an external type library, so that each extern
 * method call is routed by the runtime to the matching member of the underlying COM object instead
 * of to a managed body. Each class implements a target interface and a Gui interface and tags its
 * members with dispatch IDs. Members shared across classes, such as SetFocus, FindById and the
 * Find search family, carry the same ID in every class that declares them. Strings cross the
 * boundary as BSTRs, optional arguments as VARIANTs, and returned objects as interface pointers
 * wrapped in runtime-callable wrappers.
 */
namespace Interop.SAPFEWSELib {
    using global::System;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.InteropServices;
    
    /// <summary>
    /// ComImport with the GUID ties this class to a COM class identifier. ClassInterfaceType.None
    /// means no class interface is generated, so callers reach members only through the implemented
    /// interfaces. FCanCreate flags the type as creatable in the type library.
    /// </summary>
    [ComImport()]
    [GuidAttribute("5FDFFBFF-C3AE-45F6-833A-319765D07368")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    internal class GuiChartClass : IChartTarget, GuiChart {
        
        /// <summary>
        /// Every member in these classes is extern with InternalCall, so it has no managed body and
        /// the runtime forwards the call through COM. PreserveSig keeps the signature exactly as
        /// declared here.
        /// </summary>
        [DispIdAttribute(32024)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();
        
        /// <summary>
        /// The second argument is marshalled as a VARIANT, because UnmanagedType.Struct on an
        /// object parameter means VARIANT, and it is marked optional. The result comes back as a
        /// signed byte as declared, with no conversion to bool.
        /// </summary>
        [DispIdAttribute(32039)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAs(UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// The argument goes out as a BSTR. The returned interface pointer is wrapped as a
        /// GuiCollection, and a null pointer arrives as null.
        /// </summary>
        [DispIdAttribute(31194)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        /// <summary>
        /// No arguments or result cross the boundary here. Dispatch ID 32068 is the same in each
        /// class in this namespace that declares ShowContextMenu.
        /// </summary>
        [DispIdAttribute(32068)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();
        
        /// <summary>
        /// Id is sent as a BSTR and Raise as an optional VARIANT. The component found comes back as
        /// a GuiComponent interface wrapper. ID 32029 is reused unchanged in the connection and
        /// container classes further down.
        /// </summary>
        [DispIdAttribute(32029)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);
        
        /// <summary>
        /// Both name and type travel as BSTRs here. The Ex form at 32034 differs only in taking the
        /// type as an int.
        /// </summary>
        [DispIdAttribute(32026)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// The same lookup as FindByName, with the type passed as a 32-bit integer instead of a
        /// string.
        /// </summary>
        [DispIdAttribute(32034)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Takes the same two string arguments as FindByName but returns a GuiComponentCollection
        /// wrapper instead of a single GuiComponent.
        /// </summary>
        [DispIdAttribute(32035)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Collection-returning counterpart of FindByNameEx, again with an integer type argument.
        /// </summary>
        [DispIdAttribute(32036)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// The three context-menu selectors use consecutive IDs 34100 to 34102. Each takes a single
        /// BSTR: a function code here, a text in the next, and a position description in the last.
        /// </summary>
        [DispIdAttribute(34100)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
        
        /// <summary>
        /// Same shape as SelectContextMenuItem; only the dispatch ID and the meaning of the string
        /// differ.
        /// </summary>
        [DispIdAttribute(34101)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
        
        /// <summary>
        /// The position is passed as a free-form string, not as numeric indices.
        /// </summary>
        [DispIdAttribute(34102)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

        /// <summary>
        /// Uses dispatch ID 1, outside the 3xxxx and 34xxx ranges of the other members. Its eight
        /// arguments are passed positionally in this order: int, int, BSTR, BSTR, sbyte, BSTR,
        /// BSTR, int. Reordering them here would shift values into the wrong COM parameters.
        /// </summary>
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void ValueChange(int Series, int Point, [MarshalAs(UnmanagedType.BStr)] string XValue, [MarshalAs(UnmanagedType.BStr)] string YValue, sbyte DataChange, [MarshalAs(UnmanagedType.BStr)] string Id, [MarshalAs(UnmanagedType.BStr)] string ZValue, int ChangeFlag);
    }
    
    [ComImport()]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("90621CAA-906E-4798-8691-FA9C550A33C9")]
    internal partial class GuiCheckBoxClass : ISapCheckBoxTarget, GuiCheckBox {
        
        /// <summary>
        /// Unlike the chart class, this class carries no FCanCreate flag. Its search members are
        /// replaced by the two list-property getters.
        /// </summary>
        [DispIdAttribute(32024)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();
        
        /// <summary>
        /// Same marshalling as the chart's Visualize: an optional VARIANT in and a signed byte out.
        /// </summary>
        [DispIdAttribute(32039)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAs(UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// Same DumpState contract as in the chart class, with a BSTR in and a GuiCollection
        /// wrapper out.
        /// </summary>
        [DispIdAttribute(31194)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        /// <summary>
        /// Same ID 32068 as in the other classes.
        /// </summary>
        [DispIdAttribute(32068)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();
        
        /// <summary>
        /// Property goes out as a BSTR, and the returned BSTR is converted to a managed string.
        /// </summary>
        [DispIdAttribute(32103)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetListProperty([MarshalAs(UnmanagedType.BStr)] string Property);
        
        /// <summary>
        /// Identical marshalling to GetListProperty under the next dispatch ID, 32104.
        /// </summary>
        [DispIdAttribute(32104)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetListPropertyNonRec([MarshalAs(UnmanagedType.BStr)] string Property);
    }
    
    /// <summary>
    /// Creatable like the chart class. It declares the same common, search and context-menu members
    /// with the same IDs, and differs only in its dispatch ID 1 member.
    /// </summary>
    [ComImport()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("282A75CB-8FC5-4CB7-97C3-E031100D1B89")]
    internal class GuiColorSelectorClass : ISapColorSelectorTarget, GuiColorSelector {
        
        /// <summary>
        /// Shared SetFocus at dispatch ID 32024.
        /// </summary>
        [DispIdAttribute(32024)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();
        
        /// <summary>
        /// Optional VARIANT argument and signed-byte result, as in the other classes.
        /// </summary>
        [DispIdAttribute(32039)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAs(UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// Returns a GuiCollection wrapper for a BSTR argument.
        /// </summary>
        [DispIdAttribute(31194)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        /// <summary>
        /// No arguments; ID 32068.
        /// </summary>
        [DispIdAttribute(32068)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();
        
        /// <summary>
        /// Same FindById signature and ID as in the chart class.
        /// </summary>
        [DispIdAttribute(32029)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);
        
        /// <summary>
        /// Both arguments travel as BSTRs.
        /// </summary>
        [DispIdAttribute(32026)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Integer type argument variant at 32034.
        /// </summary>
        [DispIdAttribute(32034)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Returns a collection wrapper, not a single component.
        /// </summary>
        [DispIdAttribute(32035)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Collection form with an integer type, ID 32036.
        /// </summary>
        [DispIdAttribute(32036)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// First of the consecutive context-menu IDs 34100 to 34102.
        /// </summary>
        [DispIdAttribute(34100)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
        
        /// <summary>
        /// Text-based selection at 34101.
        /// </summary>
        [DispIdAttribute(34101)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
        
        /// <summary>
        /// Position-based selection at 34102.
        /// </summary>
        [DispIdAttribute(34102)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

        /// <summary>
        /// Dispatch ID 1, like ValueChange in the chart class, but with a single int argument
        /// passed by value.
        /// </summary>
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void ChangeSelection(int i);
    }
    
    [ComImport()]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("123876CA-E891-4848-B173-088CC20A94C0")]
    internal partial class GuiComboBoxClass : ISapComboBoxTarget, GuiComboBox {
        
        /// <summary>
        /// This class has only the common control members plus SetKeySpace, and no search or
        /// context-menu selection members.
        /// </summary>
        [DispIdAttribute(32024)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();
        
        /// <summary>
        /// Same optional VARIANT and signed-byte result as elsewhere.
        /// </summary>
        [DispIdAttribute(32039)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAs(UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// BSTR in, GuiCollection wrapper out.
        /// </summary>
        [DispIdAttribute(31194)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        /// <summary>
        /// No arguments; ID 32068.
        /// </summary>
        [DispIdAttribute(32068)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();
        
        /// <summary>
        /// Takes and returns nothing; its ID 32303 appears in no other class here.
        /// </summary>
        [DispIdAttribute(32303)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetKeySpace();
    }
    
    [ComImport()]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("5DC38359-15FA-493E-87C1-39ACD9F6C43D")]
    internal partial class GuiConnectionClass : ISapConnectionTarget, GuiConnection {

        /// <summary>
        /// This class declares only three members: this lookup, using the shared ID 32029, and the
        /// two close calls below.
        /// </summary>
        [DispIdAttribute(32029)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);
        
        /// <summary>
        /// The session identifier is passed as a BSTR, and nothing is returned.
        /// </summary>
        [DispIdAttribute(32811)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void CloseSession([MarshalAs(UnmanagedType.BStr)] string Id);
        
        /// <summary>
        /// No arguments or result cross the boundary.
        /// </summary>
        [DispIdAttribute(32831)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void CloseConnection();
    }
    
    /// <summary>
    /// The smallest class here: FindById is its only member.
    /// </summary>
    [ComImport()]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("34E1335C-F172-4228-900D-2868A2BF13D9")]
    internal class GuiContainerClass : ISapContainerTarget, GuiContainer {
        
        /// <summary>
        /// Same signature and ID as every other FindById in this namespace.
        /// </summary>
        [DispIdAttribute(32029)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);
    }
    
    /// <summary>
    /// Combines the common control members with the full search family, but declares no
    /// context-menu selection members and no dispatch ID 1 member.
    /// </summary>
    [ComImport()]
    [GuidAttribute("8526A4EB-5507-44DB-87B9-F25AFC540A99")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    internal class GuiContainerShellClass : ISapCustomContainerTarget, GuiContainerShell {
        
        /// <summary>
        /// Shared ID 32024.
        /// </summary>
        [DispIdAttribute(32024)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();
        
        /// <summary>
        /// Optional VARIANT argument and signed-byte result.
        /// </summary>
        [DispIdAttribute(32039)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAs(UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// BSTR in, GuiCollection wrapper out.
        /// </summary>
        [DispIdAttribute(31194)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        /// <summary>
        /// No arguments; ID 32068.
        /// </summary>
        [DispIdAttribute(32068)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();
        
        /// <summary>
        /// Id as a BSTR, Raise as an optional VARIANT, GuiComponent wrapper returned.
        /// </summary>
        [DispIdAttribute(32029)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);
        
        /// <summary>
        /// String name and string type, both as BSTRs.
        /// </summary>
        [DispIdAttribute(32026)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Integer type variant at 32034.
        /// </summary>
        [DispIdAttribute(32034)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Collection result for a string type.
        /// </summary>
        [DispIdAttribute(32035)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Collection result for an integer type, ID 32036.
        /// </summary>
        [DispIdAttribute(32036)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
    }
}
