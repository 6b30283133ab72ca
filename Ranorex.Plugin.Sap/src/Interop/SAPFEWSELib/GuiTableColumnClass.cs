/*
 * Declares a COM-imported table column class whose two extern members have no managed body: each
 * hands an index to the COM object behind the class Guid and wraps the interface pointer it
 * returns as a GuiComponent.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Item")]
    [Guid("B48AD9F4-A080-4BBD-9E85-FC824112E5A1")]
    internal partial class GuiTableColumnClass : ISapTableColumnTarget, GuiTableColumn
    {
        /// <summary>
        /// DispId 0 is the standard COM id for a default member, matching the class's
        /// DefaultMember("Item"); the index is marshaled as a VARIANT, so its type is checked on
        /// the COM side.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent Item([MarshalAs(UnmanagedType.Struct)] object Index);

        /// <summary>
        /// Takes the index as a plain 32-bit int instead of a VARIANT, and uses the same DispId,
        /// 33102, as ElementAt on GuiTableRowClass.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(33102)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent ElementAt(int Index);
    }
}
