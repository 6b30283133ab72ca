/*
 * Binds the text-edit, title-bar and toolbar COM classes of the SAPFEWSELib library to .NET types
 * whose extern methods the runtime forwards to the COM object. Dispatch IDs in this file are
 * written in decimal. All three classes share the component calls of the chart, scroll-container
 * and shell classes under the same IDs, such as 32024 for SetFocus and 32029 for FindById. The
 * text-edit class alone adds the context-menu selectors and a block of editor calls at low IDs 4
 * to 33 that set and read text parts and test single lines. Only the text-edit class carries the
 * FCanCreate flag.
 */
namespace Interop.SAPFEWSELib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [GuidAttribute("9DD047B1-0FD2-43A2-A1AC-BBC05AC19170")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    internal partial class GuiTexteditClass : ISapTexteditTarget, GuiTextedit {
        
        /// <summary>
        /// 32024 is 0x7d18, so SetFocus is the same dispatch call here as in the hex-numbered
        /// chart, scroll-container and shell classes.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32024)]
        public virtual extern void SetFocus();
        
        /// <summary>
        /// InnerObject is an optional VARIANT, and the sbyte result matches Visualize in every
        /// other component class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32039)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAsAttribute(UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// 31194 is 0x79da. The result is a GuiCollection, read through Count and its default Item
        /// member.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(31194)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAsAttribute(UnmanagedType.BStr)] string InnerObject);
        
        /// <summary>
        /// ShowContextMenu (32068) and ContextMenu (11) are separate dispatch members with
        /// different IDs, so one cannot stand in for the other.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32068)]
        public virtual extern void ShowContextMenu();
        
        /// <summary>
        /// Raise is an optional VARIANT. The single GuiComponent result has no members of its own
        /// and must be cast before use.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32029)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAsAttribute(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAsAttribute(UnmanagedType.Struct)] object Raise);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32026)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAsAttribute(UnmanagedType.BStr)] string Name, [MarshalAsAttribute(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Takes the type as an int code, where FindByName takes a BSTR.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32034)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAsAttribute(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Returns a GuiComponentCollection, which carries its own interface ID instead of
        /// IDispatch's.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32035)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAsAttribute(UnmanagedType.BStr)] string Name, [MarshalAsAttribute(UnmanagedType.BStr)] string Type);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32036)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAsAttribute(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// The three selectors keep IDs 34100 to 34102, as in the chart and shell classes, and each
        /// takes its choice as a BSTR.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(34100)]
        public virtual extern void SelectContextMenuItem([MarshalAsAttribute(UnmanagedType.BStr)] string FunctionCode);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(34101)]
        public virtual extern void SelectContextMenuItemByText([MarshalAsAttribute(UnmanagedType.BStr)] string Text);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(34102)]
        public virtual extern void SelectContextMenuItemByPosition([MarshalAsAttribute(UnmanagedType.BStr)] string PositionDesc);
        
        /// <summary>
        /// Start and End are plain ints with no check on this side, so a Start greater than End
        /// reaches the COM object unchanged.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(4)]
        public virtual extern void SetSelectionIndexes(int Start, int End);
        
        /// <summary>
        /// The part index is an int and the text a BSTR. GetUnprotectedTextPart (ID 14) reads a
        /// part by the same index, and the sbyte result is the only feedback this setter gives.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(5)]
        public virtual extern sbyte SetUnprotectedTextPart(int Part, [MarshalAsAttribute(UnmanagedType.BStr)] string Text);
        
        /// <summary>
        /// DoubleClick through ModifiedStatusChanged each take at most one argument and return
        /// nothing, under IDs 6 to 13.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(6)]
        public virtual extern void DoubleClick();
        
        /// <summary>
        /// Passes one file name as a BSTR. MultipleFilesDropped takes no argument at all, so no
        /// file list travels with that call.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(7)]
        public virtual extern void SingleFileDropped([MarshalAsAttribute(UnmanagedType.BStr)] string Filename);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(8)]
        public virtual extern void MultipleFilesDropped();
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(9)]
        public virtual extern void PressF1();
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(10)]
        public virtual extern void PressF4();
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(11)]
        public virtual extern void ContextMenu();
        
        /// <summary>
        /// Status is a plain bool with no MarshalAs, so a COM call marshals it as VARIANT_BOOL by
        /// default.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(13)]
        public virtual extern void ModifiedStatusChanged(bool Status);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(14)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetUnprotectedTextPart(int Part);
        
        /// <summary>
        /// Line queries take an int line number. GetLineText returns a BSTR and each Is*Line test
        /// returns an sbyte, so reading a line's text and flags takes one call per property.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(28)]
        [return: MarshalAsAttribute(UnmanagedType.BStr)]
        public virtual extern string GetLineText(int nLine);
        
        /// <summary>
        /// Returns sbyte rather than bool, as Visualize does. The five line tests sit at
        /// consecutive IDs 29 to 33.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(29)]
        public virtual extern sbyte IsCommentLine(int nLine);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(30)]
        public virtual extern sbyte IsProtectedLine(int nLine);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(31)]
        public virtual extern sbyte IsBreakpointLine(int nLine);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32)]
        public virtual extern sbyte IsSelectedLine(int nLine);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(33)]
        public virtual extern sbyte IsHighlightedLine(int nLine);
    }

    
    /// <summary>
    /// Carries only the nine shared component calls. It has no context-menu selectors, no
    /// FCanCreate flag and no partial modifier, and like the other classes it exposes no class
    /// interface.
    /// </summary>
    [ComImport()]
    [GuidAttribute("8C40E983-2D67-4CF1-84A0-8A0DB40898E0")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    internal class GuiTitlebarClass : ISapTitleBarTarget, GuiTitlebar {
        
        /// <summary>
        /// Same 32024 as SetFocus in every other component class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32024)]
        public virtual extern void SetFocus();
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32039)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAsAttribute(UnmanagedType.Struct)] object InnerObject);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(31194)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAsAttribute(UnmanagedType.BStr)] string InnerObject);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32068)]
        public virtual extern void ShowContextMenu();
        
        /// <summary>
        /// The returned GuiComponent declares no members; because its interface ID is IDispatch's,
        /// casting it to a specific interface succeeds whatever the object is.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32029)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAsAttribute(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAsAttribute(UnmanagedType.Struct)] object Raise);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32026)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAsAttribute(UnmanagedType.BStr)] string Name, [MarshalAsAttribute(UnmanagedType.BStr)] string Type);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32034)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAsAttribute(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Same BSTR name and type as FindByName, but the result is a collection rather than one
        /// component.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32035)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAsAttribute(UnmanagedType.BStr)] string Name, [MarshalAsAttribute(UnmanagedType.BStr)] string Type);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32036)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAsAttribute(UnmanagedType.BStr)] string Name, int Type);
    }

    
    /// <summary>
    /// Declares the same nine component calls under the same IDs as the title-bar class, and
    /// nothing in it addresses individual buttons.
    /// </summary>
    [ComImport()]
    [GuidAttribute("E8043599-7576-4601-BD99-42103361B134")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    internal class GuiToolbarClass : ISapToolbarTarget, GuiToolbar {
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32024)]
        public virtual extern void SetFocus();
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32039)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAsAttribute(UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// Returns a GuiCollection under 31194, as DumpState does in every component class.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(31194)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAsAttribute(UnmanagedType.BStr)] string InnerObject);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32068)]
        public virtual extern void ShowContextMenu();
        
        /// <summary>
        /// Raise is an optional VARIANT that a caller may leave out.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32029)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAsAttribute(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAsAttribute(UnmanagedType.Struct)] object Raise);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32026)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAsAttribute(UnmanagedType.BStr)] string Name, [MarshalAsAttribute(UnmanagedType.BStr)] string Type);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32034)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAsAttribute(UnmanagedType.BStr)] string Name, int Type);
        
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32035)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAsAttribute(UnmanagedType.BStr)] string Name, [MarshalAsAttribute(UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// The int type code matches FindByNameEx, and the result is a GuiComponentCollection.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispIdAttribute(32036)]
        [return: MarshalAsAttribute(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAsAttribute(UnmanagedType.BStr)] string Name, int Type);
    }
}
