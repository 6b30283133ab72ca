/*
 * Declares the Shell folder COM interface for interop. IShellDispatch5.NameSpace returns a Folder,
 * and Items lists its contents as FolderItems. Title is the default member.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    [Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
    [ComImport]
    [TypeIdentifier]
    [DefaultMember("Title")]
    public interface Folder
    {
        [DispId(0)]
        string Title
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Reserves the preceding vtable slots so that Items is called through its correct COM
        /// slot.
        /// </summary>
        [SpecialName]
        void _VtblGap1_3();

        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743812)]
        [return: MarshalAs(UnmanagedType.Interface)]
        FolderItems Items();
    }
}
