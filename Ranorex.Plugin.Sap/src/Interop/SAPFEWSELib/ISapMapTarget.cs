/*
 * Declares ISapMapTarget, a late-bound COM interface for a map-like control. The runtime turns
 * each call into IDispatch::Invoke using the member's DispId. Its member set and DispIds match
 * ISapHTMLViewer except for SapEvent and ContextMenu, which it omits: focus and highlight, state
 * dump, context menu, the id and name lookups, and three ways to select a context-menu item.
 * Lookups return further COM wrappers (GuiComponent or GuiComponentCollection) that callers use
 * for the next step.
 */
#pragma warning disable 1591

namespace Interop.SAPFEWSELib {
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// 4096 is TypeLibTypeFlags.FDispatchable. Because dispatch goes by DispId, this interface and
    /// ISapHTMLViewer resolve shared members to the same IDs even though they are separate managed
    /// types with different Guids.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4096)))]
    [System.Runtime.InteropServices.GuidAttribute("B35FC94B-528E-4C0C-A396-18A0B6DB1310")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    internal interface ISapMapTarget {
        
        /// <summary>
        /// DispId 32024, shared with every other SetFocus here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32024)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void SetFocus();
        
        /// <summary>
        /// InnerObject is an optional VARIANT. Leaving it out sends a "parameter not found" value
        /// rather than null.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32039)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        sbyte Visualize(bool On, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// InnerObject is a required BSTR here, and the result is wrapped as GuiCollection.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(31194)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiCollection DumpState([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string InnerObject);
        
        /// <summary>
        /// DispId 32068, the same as ShowContextMenu in ISapHTMLViewer and ISapLabelTarget.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32068)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void ShowContextMenu();
        
        /// <summary>
        /// Id is a BSTR and Raise an optional VARIANT. The returned pointer is wrapped as
        /// GuiComponent, and callers cast further as needed.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32029)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponent FindById([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Id, [System.Runtime.InteropServices.OptionalAttribute()] [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)] object Raise);
        
        /// <summary>
        /// String-Type lookup. The int-Type form FindByNameEx is a separate member (32034), not an
        /// overload resolved on the COM side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32026)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponent FindByName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Name as a BSTR and Type as an int. It returns a single GuiComponent wrapper.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32034)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponent FindByNameEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// Returns all matches as a GuiComponentCollection, taking the same two BSTRs as
        /// FindByName.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32035)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponentCollection FindAllByName([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Type);
        
        /// <summary>
        /// Collection form taking an int Type, DispId 32036.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(32036)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
        GuiComponentCollection FindAllByNameEx([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// The three selectors use DispIds 34100 to 34102, as in ISapHTMLViewer. This one passes
        /// FunctionCode as a single BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(34100)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void SelectContextMenuItem([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string FunctionCode);
        
        /// <summary>
        /// Selects by Text, sent as one BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(34101)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void SelectContextMenuItemByText([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string Text);
        
        /// <summary>
        /// Selects by PositionDesc, sent as one BSTR. Any structure inside the description must be
        /// encoded in that string by the caller.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(34102)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void SelectContextMenuItemByPosition([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string PositionDesc);
    }
}
#pragma warning restore 1591
