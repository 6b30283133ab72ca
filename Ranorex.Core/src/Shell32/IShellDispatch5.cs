/*
 * Declares the Shell automation entry point used to open a directory as a Folder. NameSpace starts
 * the chain Folder, FolderItems, FolderItem.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    [Guid("866738B9-6CF2-4DE8-8767-F794EBE74F4E")]
    [ComImport]
    [TypeIdentifier]
    public interface IShellDispatch5
    {
        [SpecialName]
        void _VtblGap1_2();

        /// <summary>
        /// vDir is marshaled as a VARIANT, so a string path is passed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743810)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Folder NameSpace([In][MarshalAs(UnmanagedType.Struct)] object vDir);
    }
}
