// Stands in for the dispatch interfaces of the SAP GUI Scripting type library (sapfewse.ocx) that the
// kept classes and the plug-in call and that are not in the tree; only the members called. Their
// interface IDs are not in the tree either: they are declared over IDispatch, which every scripting
// object answers, and called by the dispatch IDs that GuiMagicDispIDs names, else by name.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
    /// <summary>
    /// Declares no members, so a GuiComponent returned by a Find call has to be cast to a more
    /// specific interface. That interface shares IDispatch's ID, so the cast succeeds on any
    /// scripting object and does not check its kind. A wrong cast shows up only at the first member
    /// call.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface GuiComponent
    {
    }

    /// <summary>
    /// Inheriting IEnumerable lets a foreach over a GuiCollection compile against GetEnumerator.
    /// DumpState and FindByPosition both return this shape.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface GuiCollection : System.Collections.IEnumerable
    {
        /// <summary>
        /// Count and Length are separate read-only ints under IDs 33100 and 33101.
        /// </summary>
        [DispId(33100)] int Count { get; }
        [DispId(33101)] int Length { get; }
        /// <summary>
        /// DispId 0 marks the dispatch default member, so Item is what COM returns when the
        /// collection itself is indexed. Index is an optional VARIANT, so a number or a string
        /// fits. The result is a VARIANT-marshalled object that the caller must cast.
        /// </summary>
        [DispId(0)] [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object Item([Optional, MarshalAs(UnmanagedType.Struct)] object Index);
        /// <summary>
        /// Takes the item as an optional VARIANT and returns nothing.
        /// </summary>
        [DispId(33103)] [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Add([Optional, MarshalAs(UnmanagedType.Struct)] object Item);
    }

    /// <summary>
    /// Unlike the other interfaces here, this one carries its own interface ID. Casting an object
    /// to it asks COM for that specific interface and throws InvalidCastException when the object
    /// lacks it, rather than always succeeding as the IDispatch-based casts do.
    /// </summary>
    [ComImport, Guid("736C7684-ECDA-4984-87A9-AE358AE8823F"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface GuiComponentCollection : ISapCollectionTarget
    {
    }

    /// <summary>
    /// Cells are addressed by an int row and a string column, the pair that every GetCell method
    /// and ModifyCell take. Toolbar buttons are read by int position but pressed by string id.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface GuiGridView
    {
        /// <summary>
        /// Only these seven members carry fixed dispatch IDs. ScreenLeft, ScreenTop and Width share
        /// 32046, 32047 and 32005 with GuiTree, so these geometry reads are the same call on both
        /// controls.
        /// </summary>
        [DispId(32025)] string Id { get; }
        [DispId(32048)] string Title { get; }
        [DispId(32046)] int ScreenLeft { get; }
        [DispId(32047)] int ScreenTop { get; }
        [DispId(32005)] int Width { get; }
        [DispId(32006)] int Height { get; }
        [DispId(33702)] int Handle { get; }
        int ColumnCount { get; }
        /// <summary>
        /// ColumnOrder, SelectedCells and SelectedColumns come back as untyped objects while
        /// SelectedRows is a string, so each needs its own conversion before use.
        /// </summary>
        object ColumnOrder { get; }
        int RowCount { get; }
        int VisibleRowCount { get; }
        /// <summary>
        /// FirstVisibleRow, CurrentCellRow and CurrentCellColumn are the writable properties, so
        /// changes to the top visible row and the current cell go through assignment rather than a
        /// method.
        /// </summary>
        int FirstVisibleRow { get; set; }
        string FirstVisibleColumn { get; }
        int CurrentCellRow { get; set; }
        string CurrentCellColumn { get; set; }
        object SelectedCells { get; }
        object SelectedColumns { get; }
        string SelectedRows { get; }
        int ToolbarButtonCount { get; }
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetDisplayedColumnTitle([MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCellValue(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetCellColor(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCellState(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCellIcon(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCellTooltip(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCellType(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        /// <summary>
        /// Each geometry call takes the same row and column and returns one int, so a cell's
        /// rectangle takes four separate calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetCellLeft(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetCellTop(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetCellWidth(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetCellHeight(int Row, [MarshalAs(UnmanagedType.BStr)] string Column);
        /// <summary>
        /// The value is always passed as a BSTR, whatever the column holds, and the call returns
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ModifyCell(int Row, [MarshalAs(UnmanagedType.BStr)] string Column, [MarshalAs(UnmanagedType.BStr)] string Value);
        /// <summary>
        /// Toolbar getters take an int position while PressToolbarButton takes a string id, so
        /// pressing the button at a position means reading its id here first.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetToolbarButtonId(int ButtonPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetToolbarButtonText(int ButtonPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetToolbarButtonTooltip(int ButtonPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetToolbarButtonIcon(int ButtonPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetToolbarButtonType(int ButtonPos);
        /// <summary>
        /// Checked and Enabled come back as int rather than bool, so callers test the raw value.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetToolbarButtonChecked(int ButtonPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetToolbarButtonEnabled(int ButtonPos);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void PressToolbarButton([MarshalAs(UnmanagedType.BStr)] string Id);
    }

    /// <summary>
    /// Nodes are addressed by string key, and items inside a node by key plus item name. The node
    /// lists come back as untyped objects that the caller must cast before walking them.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface GuiTree
    {
        [DispId(32046)] int ScreenLeft { get; }
        [DispId(32047)] int ScreenTop { get; }
        [DispId(32005)] int Width { get; }
        /// <summary>
        /// Both are settable node keys, so selection and the top node can also change by
        /// assignment, besides the method calls below.
        /// </summary>
        string SelectedNode { get; set; }
        string TopNode { get; set; }
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetNodesCol();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSubNodesCol([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetColumnNames();
        /// <summary>
        /// Returns an untyped object, whereas SelectedNode gives one key as a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetSelectedNodes();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFocusedNodeKey();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetTreeType();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetSelectionMode();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetItemText([MarshalAs(UnmanagedType.BStr)] string NodeKey, [MarshalAs(UnmanagedType.BStr)] string ItemName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetItemToolTip([MarshalAs(UnmanagedType.BStr)] string NodeKey, [MarshalAs(UnmanagedType.BStr)] string ItemName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetItemType([MarshalAs(UnmanagedType.BStr)] string NodeKey, [MarshalAs(UnmanagedType.BStr)] string ItemName);
        /// <summary>
        /// Horizontal geometry is read per item (GetItemLeft, GetItemWidth) and vertical geometry
        /// per node (GetNodeTop, GetNodeHeight). An item's rectangle therefore combines the item's
        /// left and width with its node's top and height.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetItemLeft([MarshalAs(UnmanagedType.BStr)] string NodeKey, [MarshalAs(UnmanagedType.BStr)] string ItemName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetItemWidth([MarshalAs(UnmanagedType.BStr)] string NodeKey, [MarshalAs(UnmanagedType.BStr)] string ItemName);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetNodeTop([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetNodeHeight([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetNodeWidth([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetHierarchyLevel([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNodeTextByKey([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int GetNodeTextColor([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNodeAbapImage([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetNodeToolTip([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        /// <summary>
        /// The three folder tests return int rather than bool, like the grid's toolbar state reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int IsFolder([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int IsFolderExpanded([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        int IsFolderExpandable([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void ExpandNode([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void CollapseNode([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SelectNode([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void DoubleClickNode([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnselectNode([MarshalAs(UnmanagedType.BStr)] string NodeKey);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnselectAll();
    }

    /// <summary>
    /// Position is the only writable member. It shares the ID block 33902 to 33905 with PageSize,
    /// Maximum and Minimum, which only read.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface GuiScrollbar
    {
        [DispId(33902)] int Position { get; set; }
        [DispId(33903)] int PageSize { get; }
        [DispId(33904)] int Maximum { get; }
        [DispId(33905)] int Minimum { get; }
    }

    /// <summary>
    /// Every member is read-only, so this interface only reports on a session; Codepage is the one
    /// int among the strings.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface GuiSessionInfo
    {
        [DispId(33502)] string Transaction { get; }
        [DispId(33505)] string Program { get; }
        [DispId(33507)] string SystemName { get; }
        [DispId(33508)] string ApplicationServer { get; }
        [DispId(33510)] string User { get; }
        [DispId(33511)] string Language { get; }
        [DispId(33512)] int Codepage { get; }
    }

    /// <summary>
    /// Each entry is read as a key, a value and an int position, all read-only under IDs 33800 to
    /// 33802.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface GuiComboBoxEntry
    {
        [DispId(33800)] string Key { get; }
        [DispId(33801)] string Value { get; }
        [DispId(33802)] int Pos { get; }
    }

    /// <summary>
    /// Declares no members. GuiSessionClass implements it and carries the session calls in its own
    /// extern methods.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISapSessionTarget
    {
    }

    /// <summary>
    /// FindById here uses 32029, the ID every FindById in the component and session classes uses,
    /// so a window lookup is the same dispatch call.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISapWindowTarget
    {
        [DispId(32029)] [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional, MarshalAs(UnmanagedType.Struct)] object Raise);
        /// <summary>
        /// Takes an int key code and returns nothing. GuiSessionClass.GetVKeyDescription takes the
        /// same int type and returns text for it.
        /// </summary>
        [DispId(32808)] [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SendVKey(int VKey);
    }

    /// <summary>
    /// Declares no members, so an object typed this way must be cast further before any call.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IGuiMenubarTarget
    {
    }

    /// <summary>
    /// Hidden in the type library and empty. GuiSessionClass implements it, so the class gains no
    /// event members from it.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface ISapSessionEvents_Event
    {
    }

    /// <summary>
    /// Hidden and memberless, like the session events interface above.
    /// </summary>
    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface _DsapfewseEvents_Event
    {
    }
}
