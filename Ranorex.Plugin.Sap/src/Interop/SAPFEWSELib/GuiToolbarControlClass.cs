/*
 * Declares a COM-imported toolbar control class made only of extern members that the runtime
 * forwards to the COM object by DispId. Buttons are read by integer position (id, icon, type,
 * text, tooltip, checked and enabled state) and acted on by string id, so a caller typically reads
 * a string by position before pressing or selecting. Menu and context-menu items can also be
 * chosen by id, by text or by a position description. Each member puts its attributes on one line,
 * which has the same effect as stacking them.
 */
namespace Interop.SAPFEWSELib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("024FA918-4D5E-4848-965D-BA72064CC872"), ClassInterface(ClassInterfaceType.None)]
    internal partial class GuiToolbarControlClass : ISapToolbarControlTarget, GuiToolbarControl
    {
        /// <summary>
        /// Returns the state as a GuiCollection interface; InnerObject crosses as a BSTR.
        /// </summary>
        [DispId(31194), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);
        /// <summary>
        /// Raise is an optional VARIANT that callers may omit.
        /// </summary>
        [DispId(32029), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
        /// <summary>
        /// The Ex form takes the type as an int; FindByName below takes it as a BSTR.
        /// </summary>
        [DispId(32034), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        [DispId(32026), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        /// <summary>
        /// The FindAll forms return a GuiComponentCollection rather than one GuiComponent.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(32036)][return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);
        [return: MarshalAs(UnmanagedType.Interface)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(32035)]
        public virtual extern GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);
        [DispId(32068), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void ShowContextMenu();
        /// <summary>
        /// PressButton and PressContextButton take a BSTR id, not a position; the GetButton methods
        /// below take int positions and GetButtonId returns a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern void PressButton([MarshalAs(UnmanagedType.BStr)] string Id);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)]
        public virtual extern void PressContextButton([MarshalAs(UnmanagedType.BStr)] string Id);
        [DispId(3), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SelectMenuItem([MarshalAs(UnmanagedType.BStr)] string Id);
        /// <summary>
        /// Returns a BSTR for an int position; SelectMenuItem takes a BSTR id.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)][DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string GetMenuItemIdFromPosition(int Pos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)]
        public virtual extern void SelectMenuItemByText([MarshalAs(UnmanagedType.BStr)] string strText);
        /// <summary>
        /// Each GetButton lookup takes the same int ButtonPos; the string results cross as BSTRs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.BStr)][DispId(8), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string GetButtonId(int ButtonPos);
        [return: MarshalAs(UnmanagedType.BStr)][DispId(9), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern string GetButtonIcon(int ButtonPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)][return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetButtonType(int ButtonPos);
        [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)]
        public virtual extern string GetButtonText(int ButtonPos);
        /// <summary>
        /// The result is a raw sbyte, not a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)]
        public virtual extern sbyte GetButtonChecked(int ButtonPos);
        [return: MarshalAs(UnmanagedType.BStr)][MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(14)]
        public virtual extern string GetButtonTooltip(int ButtonPos);
        /// <summary>
        /// Declared after DispId 14 although its id is 11; declaration order does not change the
        /// DispId used for dispatch.
        /// </summary>
        [DispId(11), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern sbyte GetButtonEnabled(int ButtonPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(32024)]
        public virtual extern void SetFocus();
        /// <summary>
        /// On crosses as a VARIANT_BOOL; the sbyte result must be compared, not used as a bool.
        /// </summary>
        [DispId(32039), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern sbyte Visualize(bool On, [Optional, MarshalAs(UnmanagedType.Struct)] object InnerObject);
        /// <summary>
        /// The three context-menu selectors share DispIds 34100 to 34102 with the same members on
        /// the grid, bar chart and calendar classes.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(34100)]
        public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(34101)]
        public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);
        /// <summary>
        /// Takes the position as a BSTR description rather than an int.
        /// </summary>
        [DispId(34102), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);
    }
}
