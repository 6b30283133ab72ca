/*
 * Declares a COM-imported table control class and an enum for its selection modes. Every method is
 * extern with no managed body: the runtime forwards each call to the COM object identified by the
 * class Guid, and DispId names the member for IDispatch. Lookups return interface pointers wrapped
 * as GuiComponent, GuiComponentCollection, GuiTableRow or GuiVComponent, and strings cross as
 * BSTRs.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
    [ComImport]
    [Guid("B13999B3-F653-40A4-AD7B-40839DEB8FC4")]
    [ClassInterface(ClassInterfaceType.None)]
    internal partial class GuiTableControlClass : ISapTableControlTarget, GuiTableControl
    {
        /// <summary>
        /// SetFocus, Visualize, DumpState and ShowContextMenu use the same DispIds (32024, 32039,
        /// 31194, 32068) on every class in this namespace that declares them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32024)]
        public virtual extern void SetFocus();

        /// <summary>
        /// On crosses as a VARIANT_BOOL, the default for bool in COM interop calls; the result is a
        /// raw sbyte, not a bool, so callers have to compare it against a value. InnerObject may be
        /// omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32039)]
        public virtual extern sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

        /// <summary>
        /// Returns a GuiCollection; InnerObject is passed as a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32068)]
        public virtual extern void ShowContextMenu();

        /// <summary>
        /// Returns a single GuiComponent for an id string; Raise is an optional VARIANT that
        /// callers may omit.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32029)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] object Raise);

        /// <summary>
        /// FindByName takes the component type as a BSTR, while FindByNameEx below takes it as an
        /// int; both return one GuiComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32026)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32034)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

        /// <summary>
        /// The FindAll variants take the same arguments as FindByName and FindByNameEx but return a
        /// GuiComponentCollection instead of a single component.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32035)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32036)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

        /// <summary>
        /// Permutation is a single BSTR; this declaration fixes only its type, not its format.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(33405)]
        public virtual extern void ReorderTable([MarshalAs(UnmanagedType.BStr)] string Permutation);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(33406)]
        public virtual extern void ConfigureLayout();

        /// <summary>
        /// Returns the row as a GuiTableRowClass-compatible GuiTableRow interface for an int index.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(33407)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiTableRow GetAbsoluteRow(int Index);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(33408)]
        public virtual extern void SelectAllColumns();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(33414)]
        public virtual extern void DeselectAllColumns();

        /// <summary>
        /// The row comes first and the column second, the reverse of most GuiApoGridClass cell
        /// methods.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(33415)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiVComponent GetCell(int Row, int Column);
    }

    /// <summary>
    /// Backed by int, so each member is exactly the 32-bit value written here; if these values are
    /// exchanged with the COM side, renumbering a member changes what that side receives.
    /// </summary>
    [Guid("F1183CEF-FB85-4C36-B88A-A09C744E255E")]
    internal enum GuiTableSelectionType : int
    {
        /// <summary>
        /// Explicit values 0, 1 and 2 fix each mode's integer regardless of declaration order.
        /// </summary>
        NO_SELECTION = 0,
        SINGLE_SELECTION = 1,
        MULTIPLE_INTERVAL_SELECTION = 2,
    }
}
