/*
 * Declares the Shell shortcut COM interface reached through FolderItem.GetLink. The target Path,
 * Description, WorkingDirectory and Arguments can each be read and assigned as BSTRs. Assigning a
 * property changes only the in-memory link object; Save writes it back. TypeIdentifier together
 * with the Guid lets the runtime treat this interface as equivalent to the same COM interface
 * declared in other assemblies.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    [Guid("88A05C00-F000-11CE-8350-444553540000")]
    [ComImport]
    [TypeIdentifier]
    public interface IShellLinkDual
    {
        [DispId(1610743808)]
        string Path
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743808)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            // The setter marshals the new value as a BSTR into the COM object.
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743808)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610743810)]
        string Description
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743810)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743810)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610743812)]
        string WorkingDirectory
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743812)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743812)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610743814)]
        string Arguments
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743814)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743814)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Reserves the vtable slots between Arguments and Save so that Save is called through its
        /// correct slot.
        /// </summary>
        [SpecialName]
        void _VtblGap1_7();

        /// <summary>
        /// vWhere is an optional VARIANT; if it is left out, Save is called without a location.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743823)]
        void Save([In][Optional][MarshalAs(UnmanagedType.Struct)] object vWhere);
    }
}
