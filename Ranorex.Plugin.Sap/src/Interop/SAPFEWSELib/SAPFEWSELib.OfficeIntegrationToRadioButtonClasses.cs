/*
 * Declares five COM-imported coclasses from the SAPFEWSELib type library. Each is a managed shell:
 * the runtime supplies the method bodies and forwards calls to the underlying COM object, so no C#
 * code runs in these members. Every class implements two interfaces from the same library and has
 * no class interface of its own. All five share SetFocus, Visualize, DumpState and ShowContextMenu
 * under the same dispatch IDs. GuiOfficeIntegrationClass and GuiPictureClass also share the search
 * and context-menu selection members, and each class then adds its own operations. No managed
 * state is held, and the code imposes no order of calls.
 */
namespace Interop.SAPFEWSELib
{
    /// <summary>
    /// ComImport together with this Guid makes the GUID the class identifier. Constructing the
    /// class with new asks COM to create the object registered under that identifier, so the GUID
    /// must match the registered coclass exactly. ClassInterfaceType.None stops an automatic class
    /// interface from being generated, and FCanCreate records in the type-library metadata that
    /// this coclass can be created.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("DB7A5E1E-5EE8-4743-9EB9-FC01F7853C17")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    internal class GuiOfficeIntegrationClass : global::Interop.SAPFEWSELib.ISapOfficeIntegration, global::Interop.SAPFEWSELib.GuiOfficeIntegration
    {
        /// <summary>
        /// Dispatch ID 32024 identifies this member for late-bound IDispatch calls, and every class
        /// in this file uses the same ID for SetFocus. InternalCall marks the body as supplied by
        /// the runtime. That is why the method is extern and has no C# body to edit: only its
        /// attributes and signature can change.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32024)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();

        /// <summary>
        /// On is a plain bool. InnerObject is an optional object marshalled as a VARIANT
        /// (UnmanagedType.Struct), so callers whose language honours OptionalAttribute may leave it
        /// out. The result comes back as an sbyte rather than a bool, so callers compare numbers
        /// instead of testing a boolean.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32039)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);

        /// <summary>
        /// Here InnerObject is a string marshalled as a COM BSTR, unlike Visualize, whose
        /// InnerObject is a VARIANT. The result arrives as an interface pointer that the runtime
        /// wraps as a GuiCollection. That wrapper keeps a COM reference until it is released.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(31194)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiCollection DumpState([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);

        /// <summary>
        /// Takes no arguments and returns nothing, so any change it makes has to be observed
        /// afterwards through other members.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32068)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();

        /// <summary>
        /// Id is sent as a BSTR and Raise as an optional VARIANT. The result is wrapped as the
        /// general GuiComponent interface. Callers cast it to a more specific interface to reach
        /// type-specific members, and that cast succeeds only if the COM object answers
        /// QueryInterface for the requested interface.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32029)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponent FindById([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);

        /// <summary>
        /// Name and Type are both passed as BSTR strings. FindByNameEx at 32034 takes the same Name
        /// but an int Type, and the FindAll pair repeats that split for collection results.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32026)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponent FindByName([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);

        /// <summary>
        /// Type here is a 32-bit int passed by value rather than a string. Like FindByName, it
        /// returns a single GuiComponent wrapper.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32034)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponent FindByNameEx([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);

        /// <summary>
        /// Takes the same string arguments as FindByName, but the result is a
        /// GuiComponentCollection interface, so several matches can come back instead of one
        /// component.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32035)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponentCollection FindAllByName([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);

        /// <summary>
        /// The collection-returning counterpart of FindByNameEx, with Type as an int. Dispatch IDs
        /// 32034 to 32036 cover the Ex and FindAll variants that follow FindByName's 32026.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32036)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponentCollection FindAllByNameEx([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);

        /// <summary>
        /// The three context-menu selectors use consecutive dispatch IDs 34100 to 34102, and each
        /// takes one BSTR: a function code here, then display text, then a position description.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(34100)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItem([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string FunctionCode);

        /// <summary>
        /// Selects by the entry's text instead of a function code. The string is passed on as a
        /// BSTR with no trimming or case folding on the managed side.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(34101)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByText([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);

        /// <summary>
        /// PositionDesc is a single string, so the caller must express any position within that one
        /// BSTR. Nothing in this declaration parses or validates its format.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(34102)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByPosition([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string PositionDesc);

        /// <summary>
        /// Dispatch IDs restart at 1 for the members specific to this class, so IDs 1 to 6 here are
        /// unrelated to IDs 1 to 7 in GuiPictureClass; a dispatch ID only has meaning within its
        /// own interface. ParamCount travels as a separate int beside twelve optional VARIANT
        /// parameters. Nothing in this declaration checks that it matches how many Par arguments
        /// are supplied, so callers must keep the two consistent.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CustomEvent(int Cookie, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string EventName, int ParamCount, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par1, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par2, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par3, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par4, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par5, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par6, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par7, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par8, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par9, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par10, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par11, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Par12);

        /// <summary>
        /// Both flags are sbyte values, not bool, so callers pass numbers. Cookie is the same int
        /// first parameter that CustomEvent and SaveDocument take.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void CloseDocument(int Cookie, sbyte EverChanged, sbyte ChangedAfterSave);

        /// <summary>
        /// Takes the same int Cookie as CloseDocument but only a single sbyte flag, Changed.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SaveDocument(int Cookie, sbyte Changed);

        /// <summary>
        /// Addressed by an int Index rather than a Cookie. The document content is passed as a
        /// single BSTR, with no splitting or checking on the managed side.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetDocument(int Index, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Document);

        /// <summary>
        /// Name and Row are both BSTR strings. Any internal layout of Row is not interpreted here
        /// and reaches the COM object exactly as the caller built it.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AppendRow([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Row);

        /// <summary>
        /// Takes only Name, the same first parameter AppendRow uses, and returns nothing. This is
        /// the last member of GuiOfficeIntegrationClass.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RemoveContent([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name);
    }
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("5DDF545D-3942-42CC-92BC-CBFBD0D5DE41")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    internal partial class GuiOkCodeFieldClass : global::Interop.SAPFEWSELib.ISapOkCodeFieldTarget, global::Interop.SAPFEWSELib.GuiOkCodeField
    {
        /// <summary>
        /// Uses the same dispatch ID 32024 as SetFocus elsewhere. Because the class has no class
        /// interface, this member is reachable through ISapOkCodeFieldTarget or GuiOkCodeField as
        /// well as on the class type itself.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32024)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();

        /// <summary>
        /// Same signature and dispatch ID 32039 as in the other classes. The optional VARIANT
        /// InnerObject and the sbyte result are marshalled the same way here.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32039)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);

        /// <summary>
        /// Declared identically to DumpState in the other classes. Because this method implements
        /// an interface member, changing its signature here alone stops it from satisfying that
        /// interface, and the class no longer compiles.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(31194)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiCollection DumpState([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);

        /// <summary>
        /// Dispatch ID 32068 is shared by ShowContextMenu across all five classes.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32068)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();

        /// <summary>
        /// The only member this class adds beyond the four shared ones, with its own dispatch ID
        /// 32351. It takes no arguments and returns nothing.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32351)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void PressF1();
    }
    /// <summary>
    /// Another COM-imported coclass with its own GUID as class identifier and no FCanCreate flag.
    /// It declares only the four members every class here shares, and nothing of its own.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("68474480-AC3D-47DC-BAD5-E0C8079E423E")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    internal class GuiPasswordFieldClass : global::Interop.SAPFEWSELib.ISapPasswordField, global::Interop.SAPFEWSELib.GuiPasswordField
    {
        /// <summary>
        /// Declared exactly as SetFocus in the other classes; no managed code runs before the call
        /// reaches the COM object.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32024)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();

        /// <summary>
        /// On is a bool and InnerObject may be left out. The sbyte result is handed back from the
        /// COM call as it is.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32039)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);

        /// <summary>
        /// InnerObject is a BSTR string here, as in every DumpState in this file. It stays distinct
        /// from Visualize's VARIANT InnerObject even though the two share a name.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(31194)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiCollection DumpState([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);

        /// <summary>
        /// The last of the four shared members and the last member of this class.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32068)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();
    }
    /// <summary>
    /// Like GuiOfficeIntegrationClass, this coclass carries FCanCreate and the same search and
    /// context-menu selection members at the same dispatch IDs. It then adds seven picture
    /// operations at dispatch IDs 1 to 7. Its GUID is the identifier that new passes to COM when
    /// creating the object.
    /// </summary>
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("5CCE6272-F9E6-40A4-94E7-6C7C6146CE66")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibTypeAttribute(global::System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    internal class GuiPictureClass : global::Interop.SAPFEWSELib.ISapPictureTarget, global::Interop.SAPFEWSELib.GuiPicture
    {
        /// <summary>
        /// Runtime-supplied like every member here, so an edit can only touch attributes and the
        /// signature, never a body.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32024)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();

        /// <summary>
        /// Visualize is declared the same way in all five classes, including the optional VARIANT
        /// InnerObject and the sbyte result.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32039)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);

        /// <summary>
        /// Returns a GuiCollection wrapper, and the BSTR InnerObject is passed on as given.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(31194)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiCollection DumpState([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);

        /// <summary>
        /// ShowContextMenu takes no coordinates, unlike ContextMenu at dispatch ID 7 further down,
        /// which takes x and y.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32068)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();

        /// <summary>
        /// Declared the same as GuiOfficeIntegrationClass.FindById. Casting the returned
        /// GuiComponent wrapper triggers a QueryInterface, and the cast throws an invalid-cast
        /// exception for interfaces the COM object does not support.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32029)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponent FindById([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);

        /// <summary>
        /// Takes a string Name and a string Type and returns one GuiComponent.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32026)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponent FindByName([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);

        /// <summary>
        /// The variant of the lookup above that takes Type as an int.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32034)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponent FindByNameEx([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);

        /// <summary>
        /// Takes a string Type and returns a GuiComponentCollection rather than a single component.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32035)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponentCollection FindAllByName([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);

        /// <summary>
        /// Takes Type as an int and returns a collection.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32036)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiComponentCollection FindAllByNameEx([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);

        /// <summary>
        /// Selects by function code at dispatch ID 34100, the same as in GuiOfficeIntegrationClass.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(34100)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItem([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string FunctionCode);

        /// <summary>
        /// Selects by display text at dispatch ID 34101.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(34101)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByText([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);

        /// <summary>
        /// Selects by position description at dispatch ID 34102. This is the last of the members
        /// this class shares with GuiOfficeIntegrationClass.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(34102)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByPosition([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string PositionDesc);

        /// <summary>
        /// The picture-specific members start here at dispatch ID 1. These IDs overlap numerically
        /// with CustomEvent and the other low IDs of GuiOfficeIntegrationClass, which is expected
        /// because each ID is resolved against its own interface.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(1)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Click();

        /// <summary>
        /// Parameterless like Click; the variants that take coordinates follow.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(2)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DoubleClick();

        /// <summary>
        /// x and y are plain 32-bit ints passed by value. Nothing on the managed side checks their
        /// range or sign, so negative or large values reach the COM object as given.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(3)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClickPictureArea(int x, int y);

        /// <summary>
        /// The double-click counterpart of ClickPictureArea, taking the same int coordinate pair.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(4)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DoubleClickPictureArea(int x, int y);

        /// <summary>
        /// Has the same x, y signature as ClickPictureArea, so for late-bound calls only the
        /// dispatch ID, here 5, tells the two apart. Keep each name paired with its own ID.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(5)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ClickControlArea(int x, int y);

        /// <summary>
        /// The double-click counterpart of ClickControlArea, at dispatch ID 6.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(6)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void DoubleClickControlArea(int x, int y);

        /// <summary>
        /// Takes x and y like the area clicks. This is the last picture member, at dispatch ID 7,
        /// and it is separate from the parameterless ShowContextMenu.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(7)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ContextMenu(int x, int y);
    }
    [global::System.Runtime.InteropServices.ComImportAttribute()]
    [global::System.Runtime.InteropServices.GuidAttribute("2D816E1F-23AD-4A6D-B038-8B10E784C685")]
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    internal partial class GuiRadioButtonClass : global::Interop.SAPFEWSELib.ISapRadioButtonTarget, global::Interop.SAPFEWSELib.GuiRadioButton
    {
        /// <summary>
        /// The shared SetFocus at 32024. This class declares the four shared members plus Select.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32024)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetFocus();

        /// <summary>
        /// Visualize is declared as in the other classes, with an sbyte result and an optional
        /// VARIANT InnerObject.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32039)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [global::System.Runtime.InteropServices.OptionalAttribute()] [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);

        /// <summary>
        /// Returns a GuiCollection wrapper that keeps a COM reference until it is released.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(31194)]
        [return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.Interface)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Interop.SAPFEWSELib.GuiCollection DumpState([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);

        /// <summary>
        /// ShowContextMenu at the shared dispatch ID 32068, with no arguments.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32068)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();

        /// <summary>
        /// The one member specific to this class, at dispatch ID 32501. It takes no argument and
        /// returns nothing, so its effect has to be read back through other members.
        /// </summary>
        [global::System.Runtime.InteropServices.DispIdAttribute(32501)]
        [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Select();
    }
}
