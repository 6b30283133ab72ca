/*
 * Declares one entry of a Shell folder, as returned by FolderItems.Item. Name can be read and
 * written as a BSTR. GetLink gives the item's shortcut object, which can be used through
 * IShellLinkDual.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    [Guid("FAC32C80-CBE4-11CE-8350-444553540000")]
    [ComImport]
    [TypeIdentifier]
    [DefaultMember("Name")]
    public interface FolderItem
    {
        /// <summary>
        /// Reserves vtable slots so that Name binds to the right COM slots.
        /// </summary>
        [SpecialName]
        void _VtblGap1_2();

        [DispId(0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [param: In, MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Another vtable gap that keeps GetLink at its COM slot position.
        /// </summary>
        [SpecialName]
        void _VtblGap2_1();

        /// <summary>
        /// Returned as IDispatch; cast it to IShellLinkDual to read or change the shortcut's target
        /// and settings.
        /// </summary>
        [DispId(1610743813)]
        object GetLink
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(1610743813)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }
}
