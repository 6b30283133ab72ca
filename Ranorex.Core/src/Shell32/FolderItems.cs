/*
 * Declares the Shell collection of a folder's items, as returned by Folder.Items. It can be
 * enumerated or indexed through Item.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Shell32
{
    [Guid("744129E0-CBE5-11CE-8350-444553540000")]
    [ComImport]
    [TypeIdentifier]
    public interface FolderItems : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_3();

        /// <summary>
        /// index is passed as a VARIANT and may be omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1610743811)]
        [return: MarshalAs(UnmanagedType.Interface)]
        FolderItem Item([In][Optional][MarshalAs(UnmanagedType.Struct)] object index);
    }
}
