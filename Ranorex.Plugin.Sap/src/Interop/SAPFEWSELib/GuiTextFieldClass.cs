/*
 * Declares a COM-imported text field class whose extern members carry no managed body, so each
 * call is forwarded to the COM object and matched by DispId. Besides the focus, Visualize,
 * state-dump and context-menu members shared across this namespace, it adds two string-in,
 * string-out property reads.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
    [ComImport]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9FC55094-AF60-40AB-9A6C-38AC98DC2DC7")]
    internal partial class GuiTextFieldClass : ISapTextFieldTarget, GuiTextField
    {
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32024)]
        public virtual extern void SetFocus();

        /// <summary>
        /// The sbyte result is not a bool; callers compare it to a value. InnerObject is an
        /// optional VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32039)]
        public virtual extern sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32068)]
        public virtual extern void ShowContextMenu();

        /// <summary>
        /// Both property reads take and return BSTRs; this one and GetListPropertyNonRec differ
        /// only in DispId (32103 and 32104) and name.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32103)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetListProperty([MarshalAs(UnmanagedType.BStr)] string Property);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32104)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetListPropertyNonRec([MarshalAs(UnmanagedType.BStr)] string Property);
    }
}
