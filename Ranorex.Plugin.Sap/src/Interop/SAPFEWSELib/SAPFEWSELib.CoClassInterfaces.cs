// Stands in for the coclass interfaces of the SAP GUI Scripting type library (sapfewse.ocx), which
// are not in the tree: each names its class's default dispatch interface, as a type library import does,
// with the members the plug-in calls (by the dispatch IDs that GuiMagicDispIDs names, else by name).
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Interop.SAPFEWSELib
{
    /// <summary>
    /// Declares no members of its own, so everything reached through it comes from
    /// ISapAbapEditorTarget. The CoClass attribute lets C# code write new GuiAbapEditor() and
    /// receive a GuiAbapEditorClass. Each member-less interface below works the same way with its
    /// own class.
    /// </summary>
    [ComImport, Guid("AE4C7B39-4D63-40DC-BC53-DAFBF3EF3E90"), CoClass(typeof(GuiAbapEditorClass))]
    internal interface GuiAbapEditor : ISapAbapEditorTarget
    {
    }

    /// <summary>
    /// Adds two read-only counts to ISapApoGridTarget. Neither has a DispId attribute.
    /// GuiApoGridClass declares both with the same types, so a change on one side must be made on
    /// the other.
    /// </summary>
    [ComImport, Guid("9492FB11-F4BD-4242-8281-AA44895F323A"), CoClass(typeof(GuiApoGridClass))]
    internal interface GuiApoGrid : ISapApoGridTarget
    {
        int VisibleRowCount { get; }
        /// <summary>
        /// VisibleColumnCount appears nowhere else in this file. VisibleRowCount is also declared
        /// on GuiTableControl, where it has DispId 33413.
        /// </summary>
        int VisibleColumnCount { get; }
    }

    /// <summary>
    /// The only interface here derived from _Dsapfewse. It is public, as are GuiConnection,
    /// GuiFrameWindow, GuiMenubar, GuiSession, GuiUtils and GuiVComponent; every other interface in
    /// this file is internal.
    /// </summary>
    [ComImport, Guid("93A37525-9118-4731-92A7-B93DF1E34455"), CoClass(typeof(GuiApplicationClass))]
    public interface GuiApplication : _Dsapfewse
    {
        /// <summary>
        /// Uses DispId 32001, the same number as GuiVComponent.Name.
        /// </summary>
        [DispId(32001)] string Name { get; }
        /// <summary>
        /// Returns GuiComponentCollection, the type also returned by GuiConnection.Sessions,
        /// GuiSession.Children and GuiVContainer.Children.
        /// </summary>
        [DispId(32900)] GuiComponentCollection Connections { get; }
        /// <summary>
        /// The version comes as three read-only ints, MajorVersion, MinorVersion and Patchlevel,
        /// under DispIds 32909, 32910 and 32919. Each is fetched by its own dispatch call.
        /// </summary>
        [DispId(32909)] int MajorVersion { get; }
        [DispId(32910)] int MinorVersion { get; }
        [DispId(32919)] int Patchlevel { get; }
    }

    /// <summary>
    /// The three chart interfaces sit on three different bases: GuiBarChart on ISapBarChartTarget,
    /// GuiChart on IChartTarget and GuiSapChart on ISapChartTarget.
    /// </summary>
    [ComImport, Guid("F48E415D-82C1-44C8-94BB-420449D57D64"), CoClass(typeof(GuiBarChartClass))]
    internal interface GuiBarChart : ISapBarChartTarget
    {
    }

    [ComImport, Guid("082F3354-80CE-4214-9785-F490869B5556"), CoClass(typeof(GuiBoxClass))]
    internal interface GuiBox : ISapBoxTarget
    {
    }

    [ComImport, Guid("BF2795AC-C5F1-48FC-B23C-0511A76230F5"), CoClass(typeof(GuiButtonClass))]
    internal interface GuiButton : ISapButtonTarget
    {
    }

    /// <summary>
    /// Bases without the Target suffix, like ISapCTextField here, also occur on GuiCalendar,
    /// GuiDialogShell, GuiHTMLViewer, GuiOfficeIntegration, GuiPasswordField, GuiShell, GuiTabStrip
    /// and GuiUtils.
    /// </summary>
    [ComImport, Guid("ADBF2FF4-30C0-45D8-A704-A4405C024237"), CoClass(typeof(GuiCTextFieldClass))]
    internal interface GuiCTextField : ISapCTextField
    {
        /// <summary>
        /// CaretPosition, without a DispId, is declared again on GuiTextField. The two declarations
        /// are separate members, so each must be read through its own interface type.
        /// </summary>
        int CaretPosition { get; }
    }

    [ComImport, Guid("15EC0A35-4C51-403B-B2DB-3433295A1C3D"), CoClass(typeof(GuiCalendarClass))]
    internal interface GuiCalendar : ISapCalendar
    {
        /// <summary>
        /// startSelection and endSelection are read-only and keep a lower-case first letter, so any
        /// code using them must match that spelling exactly. SelectionInterval is the one calendar
        /// member with a setter.
        /// </summary>
        string startSelection { get; }
        string endSelection { get; }
        string SelectionInterval { get; set; }
    }

    [ComImport, Guid("508B7B0F-3BF2-4EB2-8063-725AF84BA990"), CoClass(typeof(GuiChartClass))]
    internal interface GuiChart : IChartTarget
    {
    }

    /// <summary>
    /// Selected uses DispId 32011 here, while GuiRadioButton.Selected uses 32500 and
    /// GuiTableRow.Selected uses 33430. The three share a name and type but not a number.
    /// </summary>
    [ComImport, Guid("82C02371-6CD0-4D04-A903-178C98FFCD2A"), CoClass(typeof(GuiCheckBoxClass))]
    internal interface GuiCheckBox : ISapCheckBoxTarget
    {
        /// <summary>
        /// Typed sbyte rather than bool, like Iconic, IsListBoxActive, Changeable, Modified and the
        /// other two Selected members. C# will not use an sbyte as a condition, so it has to be
        /// compared with a number. Only GuiSession.Busy is bool.
        /// </summary>
        [DispId(32011)] sbyte Selected { get; set; }
    }

    [ComImport, Guid("040BE9E2-2698-4B84-823B-E67A674E0DDE"), CoClass(typeof(GuiColorSelectorClass))]
    internal interface GuiColorSelector : ISapColorSelectorTarget
    {
    }

    /// <summary>
    /// Reads Text under DispId 32000 but has no setter for it, unlike GuiVComponent.Text under the
    /// same number. Key and Value are the settable members here.
    /// </summary>
    [ComImport, Guid("B7502C30-6998-426D-B41C-D37B3D42C740"), CoClass(typeof(GuiComboBoxClass))]
    internal interface GuiComboBox : ISapComboBoxTarget
    {
        [DispId(32000)] string Text { get; }
        [DispId(32300)] string Key { get; set; }
        [DispId(32301)] string Value { get; set; }
        /// <summary>
        /// Entries is typed object rather than a collection type, so what it holds has to be
        /// checked at run time before use.
        /// </summary>
        [DispId(32302)] object Entries { get; }
        [DispId(32304)] sbyte IsListBoxActive { get; }
        /// <summary>
        /// CurListBoxEntry is typed GuiComboBoxEntry. IsListBoxActive above is an sbyte flag read
        /// by a separate call.
        /// </summary>
        [DispId(32305)] GuiComboBoxEntry CurListBoxEntry { get; }
    }

    [ComImport, Guid("353E0825-73D6-4E24-9722-F0DA9AC6CCC0"), CoClass(typeof(GuiConnectionClass))]
    public interface GuiConnection : ISapConnectionTarget
    {
        /// <summary>
        /// DispId 32025 names Id on GuiConnection, GuiFrameWindow, GuiSession, GuiTab,
        /// GuiTableControl and GuiVComponent alike. Keep the number the same on each of them.
        /// </summary>
        [DispId(32025)] string Id { get; }
        [DispId(33000)] GuiComponentCollection Sessions { get; }
        [DispId(33002)] string Description { get; }
        /// <summary>
        /// Description and ConnectionString are read-only, and nothing on this interface has a
        /// setter.
        /// </summary>
        [DispId(33003)] string ConnectionString { get; }
    }

    [ComImport, Guid("5F0AFDC9-3E07-43E3-8F51-BA6CFE9FA189"), CoClass(typeof(GuiContainerClass))]
    internal interface GuiContainer : ISapContainerTarget
    {
    }

    [ComImport, Guid("BAC87EF3-8352-4F69-814E-7084C1101224"), CoClass(typeof(GuiContainerShellClass))]
    internal interface GuiContainerShell : ISapCustomContainerTarget
    {
    }

    [ComImport, Guid("6A16F08E-1100-41E8-BCB2-C399A02B5DB2"), CoClass(typeof(GuiContextMenuClass))]
    internal interface GuiContextMenu : ISapContextMenuTarget
    {
    }

    [ComImport, Guid("E4871E5C-4AF2-4FE9-9AB8-F0C967FBD35A"), CoClass(typeof(GuiCustomControlClass))]
    internal interface GuiCustomControl : ISapCustomControlTarget
    {
    }

    [ComImport, Guid("2431C959-F442-4389-B2FE-A17429328ACC"), CoClass(typeof(GuiDialogShellClass))]
    internal interface GuiDialogShell : ISapDialogShell
    {
    }

    [ComImport, Guid("FDE362BA-6537-4CCF-AC57-1B77565D1F67"), CoClass(typeof(GuiEAIViewer2DClass))]
    internal interface GuiEAIViewer2D : ISapEAIViewer2DTarget
    {
    }

    [ComImport, Guid("13173838-4D7A-4CCB-B562-D925B24AC471"), CoClass(typeof(GuiEAIViewer3DClass))]
    internal interface GuiEAIViewer3D : ISapEAIViewer3DTarget
    {
    }

    /// <summary>
    /// Extends stdole.IEnumVARIANT rather than an SAP target interface and adds nothing.
    /// Enumeration therefore goes through that interface's Next, Skip, Reset and Clone.
    /// </summary>
    [ComImport, Guid("00020404-0000-0000-C000-000000000046"), CoClass(typeof(GuiEnumClass))]
    internal interface GuiEnum : stdole.IEnumVARIANT
    {
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), CoClass(typeof(GuiFrameWindowClass))]
    public interface GuiFrameWindow : ISapWindowTarget
    {
        /// <summary>
        /// Id and Text use the same DispIds as on GuiVComponent, but Text here has no setter.
        /// </summary>
        [DispId(32025)] string Id { get; }
        [DispId(32000)] string Text { get; }
        [DispId(32400)] sbyte Iconic { get; }
        /// <summary>
        /// Handle is an int under DispId 32420. GuiToolbarControl.Handle is also an int, but under
        /// 33702.
        /// </summary>
        [DispId(32420)] int Handle { get; }
        /// <summary>
        /// SystemFocus and GuiFocus are separate reads under 32421 and 32422. Both are typed
        /// GuiVComponent, so the result can be used through that interface's members without a
        /// cast.
        /// </summary>
        [DispId(32421)] GuiVComponent SystemFocus { get; }
        [DispId(32422)] GuiVComponent GuiFocus { get; }
    }

    [ComImport, Guid("EA5AC51C-9D20-4B8B-9839-F1BF8BDE9793"), CoClass(typeof(GuiGOSShellClass))]
    internal interface GuiGOSShell : ISapGosContainerTarget
    {
    }

    [ComImport, Guid("378E0B57-5FC5-49EC-A787-CDCE53F68A9A"), CoClass(typeof(GuiGraphAdaptClass))]
    internal interface GuiGraphAdapt : ISapGraphAdaptTarget
    {
    }

    [ComImport, Guid("0A740304-DC89-4D38-9F82-0F48473436B6"), CoClass(typeof(GuiHTMLViewerClass))]
    internal interface GuiHTMLViewer : ISapHTMLViewer
    {
    }

    [ComImport, Guid("2CA09150-B434-4C38-A2E3-50FFD63561B0"), CoClass(typeof(GuiLabelClass))]
    internal interface GuiLabel : ISapLabelTarget
    {
    }

    [ComImport, Guid("B3588C87-D300-44F3-985C-C3E447DBF4C5"), CoClass(typeof(GuiMainWindowClass))]
    internal interface GuiMainWindow : ISapMainWindowTarget
    {
    }

    [ComImport, Guid("B35FC94B-528E-4C0C-A396-18A0B6DB1310"), CoClass(typeof(GuiMapClass))]
    internal interface GuiMap : ISapMapTarget
    {
    }

    [ComImport, Guid("0E8B8743-2871-43AC-BCDE-EA4B48E57457"), CoClass(typeof(GuiMenuClass))]
    internal interface GuiMenu : IGuiMenuTarget
    {
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), CoClass(typeof(GuiMenubarClass))]
    public interface GuiMenubar : IGuiMenubarTarget
    {
    }

    [ComImport, Guid("12410AAB-9FA1-4DDA-88DF-5143AA7419ED"), CoClass(typeof(GuiOfficeIntegrationClass))]
    internal interface GuiOfficeIntegration : ISapOfficeIntegration
    {
    }

    [ComImport, Guid("B728044E-E7EA-4D99-A696-14FC5B0A51BF"), CoClass(typeof(GuiOkCodeFieldClass))]
    internal interface GuiOkCodeField : ISapOkCodeFieldTarget
    {
        [DispId(32000)] string Text { get; set; }
    }

    [ComImport, Guid("A58C6193-8299-4B83-B9E8-0B301E3EAF43"), CoClass(typeof(GuiPasswordFieldClass))]
    internal interface GuiPasswordField : ISapPasswordField
    {
    }

    [ComImport, Guid("C22125C1-386F-4927-87AC-F6C6722F5022"), CoClass(typeof(GuiPictureClass))]
    internal interface GuiPicture : ISapPictureTarget
    {
    }

    [ComImport, Guid("7C4A308A-F2A4-4240-9977-A2A180418230"), CoClass(typeof(GuiRadioButtonClass))]
    internal interface GuiRadioButton : ISapRadioButtonTarget
    {
        [DispId(32500)] sbyte Selected { get; set; }
    }

    [ComImport, Guid("C3C49D05-524D-41FC-A2AC-14D5F389F074"), CoClass(typeof(GuiSapChartClass))]
    internal interface GuiSapChart : ISapChartTarget
    {
    }

    [ComImport, Guid("04CDD9A8-1CC5-42CD-A381-8EDAE68B75F9"), CoClass(typeof(GuiScrollContainerClass))]
    internal interface GuiScrollContainer : ISapScrollContainerTarget
    {
        [DispId(32600)] GuiScrollbar HorizontalScrollbar { get; }
        [DispId(32601)] GuiScrollbar VerticalScrollbar { get; }
    }

    [ComImport, Guid("00020400-0000-0000-C000-000000000046"), CoClass(typeof(GuiSessionClass))]
    public interface GuiSession : ISapSessionTarget
    {
        [DispId(32025)] string Id { get; }
        [DispId(32802)] GuiSessionInfo Info { get; }
        /// <summary>
        /// Busy is the only bool in this file; the flag-like members elsewhere are sbyte.
        /// </summary>
        [DispId(32803)] bool Busy { get; }
        /// <summary>
        /// TestToolMode is the only int in this file that has a setter.
        /// </summary>
        [DispId(32813)] int TestToolMode { get; set; }
        /// <summary>
        /// Children uses DispId 32019, the same number as on GuiVContainer.
        /// </summary>
        [DispId(32019)] GuiComponentCollection Children { get; }
    }

    [ComImport, Guid("837C42B3-E4C8-4743-8834-B5299C3C59E3"), CoClass(typeof(GuiShellClass))]
    internal interface GuiShell : ISapShell
    {
        /// <summary>
        /// SubType is the only member GuiShell adds: a read-only string under 33700.
        /// </summary>
        [DispId(33700)] string SubType { get; }
    }

    [ComImport, Guid("5D3F39A2-8265-4BA4-97EE-A701E461A7DD"), CoClass(typeof(GuiSimpleContainerClass))]
    internal interface GuiSimpleContainer : ISapSimpleContainerTarget
    {
    }

    [ComImport, Guid("A4AA73C5-8A4E-493E-A63B-C767F92B8A70"), CoClass(typeof(GuiSplitClass))]
    internal interface GuiSplit : ISapSplitTarget
    {
    }

    [ComImport, Guid("16DB6F05-FD3C-4CB5-AF25-9CA639F01A58"), CoClass(typeof(GuiSplitterContainerClass))]
    internal interface GuiSplitterContainer : ISapSplitterContainerTarget
    {
    }

    [ComImport, Guid("481BD4B0-E8CB-47D7-88BF-F37ADE2BE342"), CoClass(typeof(GuiStageClass))]
    internal interface GuiStage : ISapStageTarget
    {
    }

    [ComImport, Guid("CB077A56-8DD1-414D-A948-72E5BB5BCEDB"), CoClass(typeof(GuiStatusPaneClass))]
    internal interface GuiStatusPane : ISapStatusPaneTarget
    {
    }

    [ComImport, Guid("B2349699-5ACB-4E07-BDC3-C39F2FF9E0BA"), CoClass(typeof(GuiStatusbarClass))]
    internal interface GuiStatusbar : ISapStatusbarTarget
    {
    }

    [ComImport, Guid("43D61F6A-338A-4613-BC3C-C795C573266E"), CoClass(typeof(GuiTabClass))]
    internal interface GuiTab : ISapTabTarget
    {
        [DispId(32025)] string Id { get; }
    }

    [ComImport, Guid("9C5245E2-AC6C-4BAD-92A3-CE492B0C2538"), CoClass(typeof(GuiTabStripClass))]
    internal interface GuiTabStrip : ISapTabbedPane
    {
        /// <summary>
        /// SelectedTab has no DispId and returns the GuiTab interface, whose Id can then be read
        /// under 32025.
        /// </summary>
        GuiTab SelectedTab { get; }
    }

    [ComImport, Guid("14A6F75F-799F-45D3-97E6-3F5035012E52"), CoClass(typeof(GuiTableColumnClass))]
    internal interface GuiTableColumn : ISapTableColumnTarget
    {
        [DispId(33420)] string Title { get; }
    }

    /// <summary>
    /// Shares ScreenTop, Width and Height, with the same DispIds, with GuiVComponent, but has no
    /// ScreenLeft.
    /// </summary>
    [ComImport, Guid("FB250714-ECA0-4379-83B0-F27A9605B46B"), CoClass(typeof(GuiTableControlClass))]
    internal interface GuiTableControl : ISapTableControlTarget
    {
        [DispId(32025)] string Id { get; }
        [DispId(32047)] int ScreenTop { get; }
        [DispId(32005)] int Width { get; }
        [DispId(32006)] int Height { get; }
        /// <summary>
        /// The scrollbar pair uses 32600 and 32601 here, as on GuiScrollContainer and GuiUserArea.
        /// </summary>
        [DispId(32600)] GuiScrollbar HorizontalScrollbar { get; }
        [DispId(32601)] GuiScrollbar VerticalScrollbar { get; }
        /// <summary>
        /// Columns and Rows return GuiCollection. This is a different type from the
        /// GuiComponentCollection returned by Children, Connections and Sessions.
        /// </summary>
        [DispId(33402)] GuiCollection Columns { get; }
        [DispId(33404)] GuiCollection Rows { get; }
        [DispId(33412)] int RowCount { get; }
        /// <summary>
        /// VisibleRowCount has DispId 33413 here, while the same-named member on GuiApoGrid has
        /// none.
        /// </summary>
        [DispId(33413)] int VisibleRowCount { get; }
    }

    [ComImport, Guid("61F9FC28-5278-4A02-8DD7-06DA5A035EE5"), CoClass(typeof(GuiTableRowClass))]
    internal interface GuiTableRow : ISapTableRowTarget
    {
        /// <summary>
        /// A row's Selected is settable, under 33430.
        /// </summary>
        [DispId(33430)] sbyte Selected { get; set; }
    }

    [ComImport, Guid("B4D89EE3-6EFD-4F4C-9F42-AD42B71C8EB7"), CoClass(typeof(GuiTextFieldClass))]
    internal interface GuiTextField : ISapTextFieldTarget
    {
        int CaretPosition { get; }
    }

    [ComImport, Guid("FEAF0B66-074B-40EC-96A3-9890A7965A02"), CoClass(typeof(GuiTexteditClass))]
    internal interface GuiTextedit : ISapTexteditTarget
    {
        /// <summary>
        /// Text is read-only here. SelectionIndexStart and SelectionIndexEnd below have no DispId.
        /// </summary>
        [DispId(32000)] string Text { get; }
        int SelectionIndexStart { get; }
        int SelectionIndexEnd { get; }
    }

    [ComImport, Guid("2A97E36C-F123-48BA-A3D8-E233398F71C6"), CoClass(typeof(GuiTitlebarClass))]
    internal interface GuiTitlebar : ISapTitleBarTarget
    {
    }

    [ComImport, Guid("38F27F56-93E2-4F8B-9C70-0010FB827851"), CoClass(typeof(GuiToolbarClass))]
    internal interface GuiToolbar : ISapToolbarTarget
    {
    }

    [ComImport, Guid("1959C6BC-7EF8-400C-81D5-F60D04C1A0ED"), CoClass(typeof(GuiToolbarControlClass))]
    internal interface GuiToolbarControl : ISapToolbarControlTarget
    {
        /// <summary>
        /// ButtonCount has no DispId, while Handle below does.
        /// </summary>
        int ButtonCount { get; }
        [DispId(33702)] int Handle { get; }
    }

    /// <summary>
    /// Based on ISapScreenTarget, and adds only the scrollbar pair.
    /// </summary>
    [ComImport, Guid("8BEBB8D7-2D58-48C5-9CA2-BD28C9E74AEE"), CoClass(typeof(GuiUserAreaClass))]
    internal interface GuiUserArea : ISapScreenTarget
    {
        [DispId(32600)] GuiScrollbar HorizontalScrollbar { get; }
        [DispId(32601)] GuiScrollbar VerticalScrollbar { get; }
    }

    [ComImport, Guid("CA4EBB1B-DDE1-443D-A3EB-A8ACEC1C688F"), CoClass(typeof(GuiUtilsClass))]
    public interface GuiUtils : ISapUtils
    {
    }

    /// <summary>
    /// The interface with the most members here; GuiFrameWindow's two focus members return it.
    /// </summary>
    [ComImport, Guid("64738F6D-ABCA-458B-BC82-E37408AD9CEE"), CoClass(typeof(GuiVComponentClass))]
    public interface GuiVComponent : ISapControlTarget
    {
        [DispId(32025)] string Id { get; }
        [DispId(32001)] string Name { get; }
        [DispId(32015)] string Type { get; }
        /// <summary>
        /// Text is settable here. GuiComboBox, GuiFrameWindow and GuiTextedit declare the same
        /// DispId 32000 as read-only.
        /// </summary>
        [DispId(32000)] string Text { get; set; }
        [DispId(32008)] string Tooltip { get; }
        [DispId(32037)] string IconName { get; }
        [DispId(32009)] sbyte Changeable { get; }
        [DispId(32030)] sbyte Modified { get; }
        /// <summary>
        /// Parent is typed object, so the caller has to find its real type at run time before using
        /// it.
        /// </summary>
        [DispId(32038)] object Parent { get; }
        /// <summary>
        /// Position and size come from four separate dispatch calls: ScreenLeft, ScreenTop, Width
        /// and Height. The four values are therefore not read at one instant.
        /// </summary>
        [DispId(32046)] int ScreenLeft { get; }
        [DispId(32047)] int ScreenTop { get; }
        [DispId(32005)] int Width { get; }
        [DispId(32006)] int Height { get; }
    }

    [ComImport, Guid("57444F57-428E-4013-AAD9-5AAAB3BC1858"), CoClass(typeof(GuiVContainerClass))]
    internal interface GuiVContainer : ISapVContainerTarget
    {
        /// <summary>
        /// Children under 32019, the same number GuiSession uses.
        /// </summary>
        [DispId(32019)] GuiComponentCollection Children { get; }
    }
}
