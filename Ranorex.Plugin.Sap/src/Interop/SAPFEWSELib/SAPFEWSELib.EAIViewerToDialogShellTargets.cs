/*
 * Declares typed views of late-bound COM objects from SAPFEWSELib. Each interface carries an
 * interface ID and gives every member a dispatch ID. When a runtime callable wrapper is cast to
 * one of these interfaces, each call goes through IDispatch::Invoke using that number, not the
 * method name or slot order. The two viewer targets, the container target and the dialog shell all
 * start with the same nine members under the same dispatch IDs, then add their own.
 * ISapGenericCollection is the only public interface here and the only one that can be walked with
 * foreach.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Ranorex;

namespace Interop.SAPFEWSELib
{
    /// <summary>
    /// The Guid is the interface ID queried on the COM object. Because the interface is marked
    /// InterfaceIsIDispatch, calls are made by DispId through IDispatch rather than through a
    /// vtable. Reordering members here changes nothing, but changing a DispId sends the call to a
    /// different member of the COM object.
    /// </summary>
    [ComImport]
    [Guid("13173838-4D7A-4CCB-B562-D925B24AC471")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    internal interface ISapEAIViewer3DTarget
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32024)]
        void SetFocus();

        /// <summary>
        /// On travels as a VARIANT boolean. InnerObject is Optional, so a C# caller may omit it;
        /// the compiler then passes Type.Missing, which reaches the COM side as a not-supplied
        /// argument rather than as null. The result is the raw one-byte signed value returned by
        /// the COM member.
        /// </summary>
        [DispId(32039)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        sbyte Visualize(bool On, [Optional][MarshalAs(UnmanagedType.Struct)] object InnerObject);
        
        /// <summary>
        /// Here InnerObject is a required BSTR, unlike the optional VARIANT of the same name on
        /// Visualize. Passing null sends a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32068)]
        void ShowContextMenu();
        
        /// <summary>
        /// Raise is an optional VARIANT. If the caller omits it, it is sent as a missing argument,
        /// the same way as InnerObject on Visualize.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32029)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional][MarshalAs(UnmanagedType.Struct)] object Raise);

        /// <summary>
        /// FindByName names the type with a string, while FindByNameEx takes an int under a
        /// different DispId. They are separate COM members, and nothing in this file converts one
        /// form into the other.
        /// </summary>
        [DispId(32026)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32034)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// The FindAll variants return a GuiComponentCollection instead of a single GuiComponent.
        /// They pair with FindByName and FindByNameEx in the same string-versus-int way.
        /// </summary>
        [DispId(32035)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32036)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        /// <summary>
        /// The three context menu selectors use consecutive DispIds 34100 to 34102. They differ
        /// only in how the item is described: by function code, by text, or by a position
        /// description string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34100)]
        void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34101)]
        void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34102)]
        void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
    }

    /// <summary>
    /// Declares the same twelve members with the same DispIds as ISapEAIViewer3DTarget, plus
    /// annotationTextRequest. Since binding is by DispId, the two interfaces behave alike for those
    /// twelve calls, but each has its own interface ID, so a cast succeeds only if the COM object
    /// answers that ID.
    /// </summary>
    [ComImport]
    [Guid("FDE362BA-6537-4CCF-AC57-1B77565D1F67")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    internal interface ISapEAIViewer2DTarget
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32024)]
        
        void SetFocus();

        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32039)]
        sbyte Visualize(bool On, [Optional][MarshalAs(UnmanagedType.Struct)] object InnerObject);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31194)]
        
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32068)]
        
        void ShowContextMenu();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32029)]
        
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional][MarshalAs(UnmanagedType.Struct)] object Raise);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32026)]
        
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32034)]
        
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32035)]
        
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32036)]
        
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34100)]
        
        void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34101)]
        void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34102)]
        void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
        
        /// <summary>
        /// DispId 14 is the value Invoke receives, so the lowercase member name has no effect on
        /// the call. Renaming the method is harmless; changing the number is not.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        void annotationTextRequest([MarshalAs(UnmanagedType.BStr)] string strText);
    }

    /// <summary>
    /// Declares only the nine shared members. ShowContextMenu is available, but no
    /// SelectContextMenuItem call is declared for this target.
    /// </summary>
    [ComImport]
    [Guid("EA5AC51C-9D20-4B8B-9839-F1BF8BDE9793")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    internal interface ISapGosContainerTarget
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32024)]
        void SetFocus();

        [DispId(32039)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        sbyte Visualize(bool On, [Optional][MarshalAs(UnmanagedType.Struct)] object InnerObject);

        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32068)]
        void ShowContextMenu();

        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32029)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional][MarshalAs(UnmanagedType.Struct)] object Raise);

        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32026)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32034)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32035)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32036)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
    }

    
    /// <summary>
    /// DefaultMember Item together with DispId 0 on Item marks it as the COM default value member.
    /// Deriving from IEnumerable lets the runtime serve GetEnumerator, and therefore foreach,
    /// through the DispId -4 member.
    /// </summary>
    [ComImport]
    [Guid("51A23A63-C5B7-41BD-971D-191D29051B55")]
    [DefaultMember("Item")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface ISapGenericCollection : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The getter returns the raw IUnknown of the COM
        /// enumerator, which the runtime wraps when the collection is enumerated.
        /// </summary>
        [DispId(-4)]
        object NewEnum
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(-4)]
            [return: MarshalAs(UnmanagedType.IUnknown)]
            get;
        }

        /// <summary>
        /// Count and Length come from separate DispIds, 33100 and 33101. Nothing here ties their
        /// values together, so code should not assume they agree.
        /// </summary>
        [DispId(33100)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(33100)]
            get;
        }
        
        [DispId(33101)]
        int Length
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(33101)]
            get;
        }
        
        /// <summary>
        /// Type comes back as a BSTR and TypeAsNumber as an int, matching the string and int type
        /// arguments accepted by the Find methods.
        /// </summary>
        [DispId(32015)]
        string Type
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(32015)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
        
        [DispId(32032)]
        int TypeAsNumber
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(32032)]
            get;
        }

        /// <summary>
        /// Item takes its index as a VARIANT, so the COM object decides which kinds of index it
        /// accepts; ElementAt takes a plain int. Both return the element as a VARIANT unmarshaled
        /// into object, so callers must cast the result themselves.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        object Item([MarshalAs(UnmanagedType.Struct)] object Index);
        
        [DispId(33102)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object ElementAt(int Index);
        
        /// <summary>
        /// Add passes its argument as a VARIANT through DispId 33103. How duplicate or unsuitable
        /// items are handled is decided entirely by the COM object.
        /// </summary>
        [DispId(33103)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Add([MarshalAs(UnmanagedType.Struct)] object Item);
    }

    /// <summary>
    /// Repeats the nine shared members under the same DispIds and adds Close at DispId 32414. A
    /// dialog shell can therefore be closed through this view, but not through the target
    /// interfaces.
    /// </summary>
    [ComImport]
    [Guid("2431C959-F442-4389-B2FE-A17429328ACC")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    internal interface ISapDialogShell
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32024)]
        void SetFocus();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32039)]
        sbyte Visualize(bool On, [Optional][MarshalAs(UnmanagedType.Struct)] object InnerObject);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32068)]
        void ShowContextMenu();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32029)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional][MarshalAs(UnmanagedType.Struct)] object Raise);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32026)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32034)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32035)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32036)]
        [return: MarshalAs(UnmanagedType.Interface)]
        GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32414)]
        void Close();
    }
}
