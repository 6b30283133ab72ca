/*
 * Declares late-bound COM interfaces through which managed code calls SAP GUI scripting objects:
 * an APO grid, a bar chart, a box, a button and a text field. Each interface is marked
 * InterfaceIsIDispatch, so every call goes through IDispatch and reaches the COM member by its
 * DispId attribute, not by its position or its name. Members can be reordered freely, but a
 * changed DispId sends the call to a different member. All five interfaces repeat a shared block
 * of members under identical DispIds. Strings cross as BSTRs, and object results come back as
 * wrappers for GuiCollection, GuiComponent and GuiComponentCollection.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
namespace Interop.SAPFEWSELib;

/// <summary>
/// The Guid names the dispatch interface this type stands for. Members are called through
/// IDispatch, so no vtable order has to match, and any method can be moved without effect as long
/// as its DispId stays the same.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
[Guid("9492FB11-F4BD-4242-8281-AA44895F323A")]
internal interface ISapApoGridTarget
{
    /// <summary>
    /// DispIds 32024, 32039, 31194 and 32068 open each interface in this file, so these four
    /// members map to the same COM members on every target type.
    /// </summary>
    [DispId(32024)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetFocus();

    /// <summary>
    /// InnerObject is marshalled as a VARIANT and may be omitted. From C#, an omitted [Optional]
    /// object argument is passed to COM as Type.Missing. The result is returned as a raw sbyte, not
    /// converted to bool.
    /// </summary>
    [DispId(32039)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

    /// <summary>
    /// Unlike Visualize, InnerObject here is a required BSTR, so callers must always supply a
    /// string.
    /// </summary>
    [DispId(31194)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [DispId(32068)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void ShowContextMenu();

    /// <summary>
    /// Raise is an optional VARIANT, so C# callers can call FindById with only the Id.
    /// </summary>
    [DispId(32029)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] object Raise);

    [DispId(32026)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    /// <summary>
    /// The Ex variants take the type as an int rather than the string used by FindByName and
    /// FindAllByName. The two pairs have separate DispIds, so they cannot be merged into overloads
    /// of one member.
    /// </summary>
    [DispId(32034)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [DispId(32035)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [DispId(32036)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    /// <summary>
    /// The three context-menu selectors differ only in how the entry is identified, by function
    /// code, by visible text or by position description, each passed as a BSTR.
    /// </summary>
    [DispId(34100)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

    [DispId(34101)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

    [DispId(34102)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

    /// <summary>
    /// Grid-specific members start at DispId 1. Cell accessors here take Column first, then Row.
    /// </summary>
    [DispId(1)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetCellValue(int Column, int Row);

    /// <summary>
    /// SetCellValue returns a BSTR rather than void, so the result of writing a cell can be read
    /// from the return value.
    /// </summary>
    [DispId(2)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string SetCellValue(int Column, int Row, [MarshalAs(UnmanagedType.BStr)] string Value);

    /// <summary>
    /// CellValues is passed as an IDispatch pointer, so the object handed in must be COM-visible
    /// through IDispatch. ColumnCount travels alongside it as a plain int.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    int Paste([MarshalAs(UnmanagedType.IDispatch)] object CellValues, int ColumnCount);

    [DispId(4)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void Cut();

    [DispId(5)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void CancelCut();

    [DispId(6)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void PressEnter();

    [DispId(7)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectRow(int Row);

    [DispId(8)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void DeselectRow(int Row);

    [DispId(9)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectColumn(int Column);

    [DispId(10)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void DeselectColumn(int Column);

    [DispId(11)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectCell(int Column, int Row);

    [DispId(12)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void DeselectCell(int Column, int Row);

    [DispId(13)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectAll();

    [DispId(14)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void ClearSelection();

    /// <summary>
    /// Selection and changeability queries in this interface return sbyte, leaving callers to
    /// interpret the byte themselves.
    /// </summary>
    [DispId(15)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte GetCellChangeable(int Column, int Row);

    /// <summary>
    /// DispId 16 is not declared here, so the ids in this interface skip from 15 to 17.
    /// </summary>
    [DispId(17)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetCellFormat(int Column, int Row);

    [DispId(18)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetCellTooltip(int Column, int Row);

    [DispId(19)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void DoubleClickCell(int Column, int Row);

    [DispId(20)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void ContextMenu(int Column, int Row);

    [DispId(34)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte IsRowSelected(int Row);

    [DispId(35)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte IsColSelected(int col);

    /// <summary>
    /// The colour and icon queries at DispIds 36 to 38 take Row first, then Column, the reverse of
    /// the cell accessors. Swapping the arguments by habit addresses a different cell, or an
    /// invalid one on a non-square grid.
    /// </summary>
    [DispId(36)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetBgdColorInfo(int Row, int Column);

    [DispId(37)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetFgdColorInfo(int Row, int Column);

    [DispId(38)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetIconInfo(int Row, int Column);

    /// <summary>
    /// IsCellSelected returns to the Column, Row order.
    /// </summary>
    [DispId(41)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte IsCellSelected(int Column, int Row);
}

/// <summary>
/// The bar-chart interface carries the same shared block and Find* and context-menu members under
/// the same DispIds as the grid. Its own members restart at low DispIds, which only need to be
/// unique within this interface.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
[Guid("F48E415D-82C1-44C8-94BB-420449D57D64")]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
internal interface ISapBarChartTarget
{
    [DispId(32024)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetFocus();

    [DispId(32039)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

    [DispId(31194)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [DispId(32068)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void ShowContextMenu();

    [DispId(32029)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindById([MarshalAs(UnmanagedType.BStr)] string Id, [Optional] [MarshalAs(UnmanagedType.Struct)] object Raise);

    [DispId(32026)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [DispId(32034)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponent FindByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [DispId(32035)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponentCollection FindAllByName([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Type);

    [DispId(32036)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiComponentCollection FindAllByNameEx([MarshalAs(UnmanagedType.BStr)] string Name, int Type);

    [DispId(34100)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectContextMenuItem([MarshalAs(UnmanagedType.BStr)] string FunctionCode);

    [DispId(34101)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectContextMenuItemByText([MarshalAs(UnmanagedType.BStr)] string Text);

    [DispId(34102)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SelectContextMenuItemByPosition([MarshalAs(UnmanagedType.BStr)] string PositionDesc);

    /// <summary>
    /// Data is sent as a single BSTR, so any structure inside it must be encoded in the string by
    /// the caller.
    /// </summary>
    [DispId(1)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SendData([MarshalAs(UnmanagedType.BStr)] string Data);

    /// <summary>
    /// Each count query takes a chartId, so one target can expose several charts. DispId 2 is not
    /// declared in this interface.
    /// </summary>
    [DispId(3)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    int GridCount(int chartId);

    [DispId(4)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    int BarCount(int chartId);

    [DispId(5)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    int LinkCount(int chartId);

    /// <summary>
    /// Content lookups address an item by chartId, then gridlineId or barId, then textId. The three
    /// ints are positional and must be passed in that order.
    /// </summary>
    [DispId(6)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetGridLineContent(int chartId, int gridlineId, int textId);

    [DispId(7)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetBarContent(int chartId, int barId, int textId);
}

/// <summary>
/// The box interface declares only the four shared members, with no lookups or behaviour of its
/// own.
/// </summary>
[ComImport]
[Guid("082F3354-80CE-4214-9785-F490869B5556")]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
internal interface ISapBoxTarget
{
    [DispId(32024)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetFocus();

    [DispId(32039)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

    [DispId(31194)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [DispId(32068)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void ShowContextMenu();
}

/// <summary>
/// The button interface adds only Press to the shared block.
/// </summary>
[ComImport]
[Guid("BF2795AC-C5F1-48FC-B23C-0511A76230F5")]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
internal interface ISapButtonTarget
{
    [DispId(32024)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetFocus();

    [DispId(32039)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

    [DispId(31194)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [DispId(32068)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void ShowContextMenu();

    /// <summary>
    /// Press has DispId 32200, outside the low range used by the grid and chart members.
    /// </summary>
    [DispId(32200)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void Press();
}

/// <summary>
/// The text-field interface declares the same four shared members as the box interface.
/// </summary>
[ComImport]
[Guid("ADBF2FF4-30C0-45D8-A704-A4405C024237")]
[TypeLibType(TypeLibTypeFlags.FDispatchable)]
[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
internal interface ISapCTextField
{
    [DispId(32024)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetFocus();

    [DispId(32039)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    sbyte Visualize(bool On, [Optional] [MarshalAs(UnmanagedType.Struct)] object InnerObject);

    [DispId(31194)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    GuiCollection DumpState([MarshalAs(UnmanagedType.BStr)] string InnerObject);

    [DispId(32068)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void ShowContextMenu();
}
