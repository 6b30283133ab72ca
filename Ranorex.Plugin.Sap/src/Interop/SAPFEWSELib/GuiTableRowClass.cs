/*
 * Declares a COM-imported table row class whose extern members are like those of the column class.
 * Item takes a VARIANT index under default DispId 0, and ElementAt takes an int under DispId
 * 33102; each returns a GuiComponent.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
    [ComImport]
    [DefaultMember("Item")]
    [Guid("555E555A-CA38-4A5B-8F27-46DB3EFF3710")]
    [ClassInterface(ClassInterfaceType.None)]
    internal partial class GuiTableRowClass : ISapTableRowTarget, GuiTableRow
    {
        /// <summary>
        /// DispId 0 together with DefaultMember("Item") makes this the default member for
        /// late-bound callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent Item([MarshalAs(UnmanagedType.Struct)] object Index);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(33102)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent ElementAt(int Index);
    }
}
