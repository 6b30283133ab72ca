/*
 * Declares two COM-imported classes whose members are extern and forwarded by the runtime to the
 * COM object behind each class Guid, matched by DispId. The grid reads, writes, pastes, selects
 * and inspects cells by integer position; most cell methods take (Column, Row), but the color and
 * icon queries take (Row, Column), so argument order has to be checked per member. The application
 * class opens connections, finds components by id, keeps a history and has hidden members, and it
 * names _DsapfewseEvents as its COM event source interface while also implementing
 * _DsapfewseEvents_Event.
 */
namespace Interop.SAPFEWSELib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [Guid("FCC5F8AC-7267-465D-8730-E7F34307F78C")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    internal partial class GuiApoGridClass : ISapApoGridTarget, GuiApoGrid
    {

        /// <summary>
        /// Shares DispId 32024 with SetFocus on every other class in this namespace.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32024)]
        public virtual extern void SetFocus();

        /// <summary>
        /// On is marshaled as VARIANT_BOOL; the sbyte result is not a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32039)]
        public virtual extern sbyte Visualize(bool On, [Optional()] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

        /// <summary>
        /// InnerObject is a BSTR; the result is a GuiCollection interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(31194)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32068)]
        public virtual extern void ShowContextMenu();

        /// <summary>
        /// Raise is an optional VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32029)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);

        /// <summary>
        /// Type crosses as a BSTR here and as an int in FindByNameEx.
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
        /// Same arguments as the single-result finders, but returns a GuiComponentCollection.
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
        /// FunctionCode, Text and PositionDesc are all BSTRs; the three selectors differ by DispId
        /// (34100, 34101, 34102).
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34100)]
        public virtual extern void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34101)]
        public virtual extern void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34102)]
        public virtual extern void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

        /// <summary>
        /// Column comes before Row, for example GetCellValue(3, 0) passes column 3 and row 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCellValue(int Column, int Row);
        
        /// <summary>
        /// Takes the new value as a BSTR after Column and Row, and also returns a BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string SetCellValue(int Column, int Row, [MarshalAs(UnmanagedType.BStr)] string Value);
        
        /// <summary>
        /// CellValues must be an object that can be marshaled as an IDispatch pointer; ColumnCount
        /// is a separate int and the call returns an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(3)]
        public virtual extern int Paste([MarshalAs(UnmanagedType.IDispatch)] object CellValues, int ColumnCount);
        
        /// <summary>
        /// Cut and CancelCut take no arguments and return nothing; their effect depends only on the
        /// grid's current state on the COM side.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(4)]
        public virtual extern void Cut();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(5)]
        public virtual extern void CancelCut();
        
        /// <summary>
        /// Takes no arguments; the effect is entirely on the COM side.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(6)]
        public virtual extern void PressEnter();
        
        /// <summary>
        /// Row-only and column-only selection take a single int; the cell forms below take Column
        /// then Row.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(7)]
        public virtual extern void SelectRow(int Row);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(8)]
        public virtual extern void DeselectRow(int Row);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(9)]
        public virtual extern void SelectColumn(int Column);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(10)]
        public virtual extern void DeselectColumn(int Column);
        
        /// <summary>
        /// Column comes first, as with GetCellValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(11)]
        public virtual extern void SelectCell(int Column, int Row);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(12)]
        public virtual extern void DeselectCell(int Column, int Row);
        
        /// <summary>
        /// SelectAll and ClearSelection take no arguments and act on the whole grid.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(13)]
        public virtual extern void SelectAll();
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(14)]
        public virtual extern void ClearSelection();
        
        /// <summary>
        /// Column then Row; the result is a raw sbyte, not a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(15)]
        public virtual extern sbyte GetCellChangeable(int Column, int Row);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(17)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCellFormat(int Column, int Row);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(18)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetCellTooltip(int Column, int Row);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(19)]
        public virtual extern void DoubleClickCell(int Column, int Row);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(20)]
        public virtual extern void ContextMenu(int Column, int Row);
        
        /// <summary>
        /// The three selection tests return sbyte; IsCellSelected takes Column then Row.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(34)]
        public virtual extern sbyte IsRowSelected(int Row);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(35)]
        public virtual extern sbyte IsColSelected(int col);
        
        /// <summary>
        /// Unlike the cell methods above, this query and the two after it take Row first and Column
        /// second, so GetBgdColorInfo(3, 0) asks for row 3, column 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(36)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetBgdColorInfo(int Row, int Column);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(37)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetFgdColorInfo(int Row, int Column);
        
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(38)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetIconInfo(int Row, int Column);
        
        /// <summary>
        /// Back to Column then Row; the sbyte result is not a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(41)]
        public virtual extern sbyte IsCellSelected(int Column, int Row);
    }

    [ComImport()]
    [Guid("B90F32AD-859E-4EDD-BFAE-C9216849520C")]
    [TypeLibType(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(Interop.SAPFEWSELib._DsapfewseEvents))]
    internal partial class GuiApplicationClass : _Dsapfewse, GuiApplication, _DsapfewseEvents_Event
    {

        /// <summary>
        /// Looks up a component by its id BSTR; Raise is an optional VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32029)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);

        /// <summary>
        /// Returns a GuiConnection interface; Sync and Raise are optional VARIANTs that callers may
        /// omit.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32905)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiConnection OpenConnection([MarshalAs(UnmanagedType.BStr)] string Description, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Sync, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);

        /// <summary>
        /// Hidden in the type library but still callable; unlike OpenConnection it returns an int,
        /// not a GuiConnection.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32926)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern int OpenWDConnection([MarshalAs(UnmanagedType.BStr)] string Description);

        /// <summary>
        /// Same optional Sync and Raise arguments as OpenConnection, but the first argument is a
        /// connection string instead of a description.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32918)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern GuiConnection OpenConnectionByConnectionString([MarshalAs(UnmanagedType.BStr)] string ConnectString, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Sync, [Optional()] [MarshalAs(UnmanagedType.Struct)] object Raise);

        /// <summary>
        /// Returns the new collection as a late-bound IDispatch object, typed here only as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32911)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object CreateGuiCollection();

        /// <summary>
        /// Fieldname and Value are BSTRs; the sbyte result is not a bool.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32913)]
        public virtual extern sbyte AddHistoryEntry([MarshalAs(UnmanagedType.BStr)] string Fieldname, [MarshalAs(UnmanagedType.BStr)] string Value);

        /// <summary>
        /// Takes no arguments; the sbyte result must be compared to a value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32914)]
        public virtual extern sbyte DropHistory();

        /// <summary>
        /// Hidden in the type library, so type library browsers do not list it, but it can still be
        /// called.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32906)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void Quit();

        /// <summary>
        /// The handle is declared as stdole.OLE_HANDLE in the type library and marshaled as a
        /// 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32908)]
        public virtual extern void Ignore([ComAliasName("stdole.OLE_HANDLE")] int WindowHandle);

        /// <summary>
        /// Hidden, and returns an IDispatch object typed only as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(1)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object GetScriptingEngine();
        
        /// <summary>
        /// Returns a raw sbyte; RevokeROT below takes nothing and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32921)]
        public virtual extern sbyte RegisterROT();

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32923)]
        public virtual extern void RevokeROT();
        
        /// <summary>
        /// Takes an OLE_HANDLE marshaled as an int and returns an IDispatch object.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32075)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        public virtual extern object SetCookie([ComAliasName("stdole.OLE_HANDLE")] int WindowHandle);
        
        /// <summary>
        /// Hidden in the type library; takes no arguments and returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(32076)]
        [TypeLibFunc(TypeLibFuncFlags.FHidden)]
        public virtual extern void ECATTReplay();
    }
}
