/*
 * Assigns a Ranorex role to a WPF element by looking up the exact runtime type name of the element
 * in a fixed table of Telerik control names. GetRole reads the full name of the element's type. It
 * returns the table's role on a hit and Unknown on a miss. The table is filled once when the class
 * is initialized and only read after that, so every call sees the same mapping. Because the match
 * is on one exact name, base classes and interfaces of the element play no part in the result.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Sealed and without instance fields, so the shared Instance serves every caller. The role it
    /// reports depends only on the element's runtime type. Two elements of the same type always get
    /// the same role, whatever their properties, content or place in the visual tree. Nothing here
    /// writes to the table after initialization, so the mapping cannot change while the process
    /// runs.
    /// </summary>
    internal sealed class TelerikLookUpRole : IRoleTypeRule
    {
		/// <summary>
		/// Static field initializers run in the order they are written, so this field is set before
		/// RoleMap is built. That is harmless only because the implicit constructor reads nothing;
		/// a constructor that touched RoleMap would find it null. If building RoleMap throws, for
		/// example on a duplicate key, the type initializer fails. Every later use of Instance or
		/// GetRole then raises TypeInitializationException for the rest of the process.
		/// </summary>
		public static readonly IRoleTypeRule Instance = new TelerikLookUpRole();

        /// <summary>
        /// Looks up the element's type by its namespace-qualified name, without walking base types.
        /// For example, an element whose type is Telerik.Windows.Controls.RadTimePicker yields
        /// DateTime, and one of type Telerik.Windows.Controls.Map.Pushpin yields Picture. An
        /// element of a class derived from RadTimePicker has its own full name, finds no entry and
        /// yields Unknown. A null argument throws NullReferenceException at the GetType call before
        /// the table is consulted.
        /// </summary>
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // Holds the mapped role only when TryGetValue returns true. On a miss it is left at
            // the default value of RanorexRole and is never read; the explicit Unknown return
            // below is what a miss produces.
            RanorexRole role;
            // Type.FullName gives the namespace and type name, and joins a nested type to its
            // outer type with '+'. That is why keys such as
            // Telerik.Windows.Controls.Theme+DefaultStyleKeyHelper use that sign. For a closed
            // generic type FullName also carries bracketed, assembly-qualified type arguments, and
            // no key contains brackets, so such a type never matches. The dictionary uses the
            // default string comparer, so the match is ordinal and case-sensitive: a name
            // differing only in letter case misses. Being a hash lookup, its cost does not grow
            // with the number of entries in the usual case.
            if (RoleMap.TryGetValue(dependencyObject.GetType().FullName, out role))
            {
                // A hit can still return Unknown, because fifteen entries at the end of the table
                // map to Unknown explicitly. For those types the result equals that of an unlisted
                // type, so a caller cannot tell the two cases apart from the return value.
                return role;
            }

            // Reached for every non-Telerik element, for Telerik types absent from the table and
            // for any subclass of a listed type, since only the exact runtime type name is
            // compared. This is the same value the other rules in this namespace return when their
            // tests fail.
            return RanorexRole.Unknown;
        }

        /// <summary>
        /// Keys are full type names held as strings, so matching needs no reference to the
        /// assemblies that define these controls. The collection initializer calls Add for each
        /// pair, and Add throws ArgumentException on a repeated key, so every name must appear
        /// once. Entry order has no effect on lookup; grouping by role only aids reading. The
        /// namespace is part of each key, so Telerik.Windows.Controls.CodeEditor.UI.Caret and
        /// Telerik.Windows.Documents.UI.Caret are separate entries, both mapped to Decorator. To
        /// support a new control, add its exact FullName, with '+' for nested types.
        /// </summary>
        private static readonly Dictionary<string, RanorexRole> RoleMap = new Dictionary<string, RanorexRole>
        {
            { "Telerik.Windows.Controls.RadAutoCompleteBox", RanorexRole.Text },
            { "Telerik.Windows.Controls.RadCodeEditor", RanorexRole.Text },
            { "Telerik.Windows.Controls.BulletGraph.VerticalLabelTick", RanorexRole.Text },
            { "Telerik.Windows.Controls.BulletGraph.HorizontalLabelTick", RanorexRole.Text },
            { "Telerik.Windows.Controls.RadMaskedCurrencyInput", RanorexRole.Text },
            { "Telerik.Windows.Controls.RadMaskedNumericInput", RanorexRole.Text },
            { "Telerik.Windows.Controls.RadMaskedTextInput", RanorexRole.Text },
            { "Telerik.Windows.Documents.UI.Annotations.CommentBalloon", RanorexRole.Text },
            { "Telerik.Windows.Controls.Map.MapLegendCanvasItem", RanorexRole.Text },
            { "Telerik.Windows.Controls.GridView.LookupElement", RanorexRole.Text },
            { "Telerik.Windows.Controls.CodeEditor.UI.FoldedRegionButton", RanorexRole.Button },
            { "Telerik.Windows.Controls.Spreadsheet.Worksheets.Margins.SelectAllControl", RanorexRole.Button },
            { "Telerik.Windows.Controls.CodeEditor.UI.TouchCopyControl", RanorexRole.Button },
            { "Telerik.Windows.Controls.Data.PropertyGrid.CollectionEditorPicker", RanorexRole.Button },
            { "Telerik.Windows.Controls.RadColorPicker", RanorexRole.Button },
            { "Telerik.Windows.Controls.RadCalculatorPicker", RanorexRole.Button },
            { "Telerik.Windows.Controls.RadialMenu.NavigationItemButton", RanorexRole.Button },
            { "Telerik.Windows.Controls.Map.Arrow", RanorexRole.Button },
            { "Telerik.Windows.Controls.Map.MapNavigation", RanorexRole.Button },
            { "Telerik.Windows.Controls.CodeEditor.UI.DropPositionMarker", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.CodeEditor.UI.TouchSelectionMarker", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.CodeEditor.UI.Caret", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Gauge.Marker", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Gauge.RadialScaleMarker", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Gauge.LinearScaleMarker", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Diagrams.Extensions.RadDiagramRuler", RanorexRole.Decorator },
            { "Telerik.Windows.Documents.UI.Caret", RanorexRole.Decorator },
            { "Telerik.Windows.Documents.UI.DropPositionMarker", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.AdornerControl", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.HighlightItem", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Pivot.SelectionOverlay", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Diagrams.Primitives.ItemInformationAdorner", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Diagrams.RadDiagramConnector", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Diagrams.Extensions.SettingsPane", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.LayoutControl.LayoutControlManipulationPane", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Diagrams.Extensions.RadDiagramNavigationPane", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.TimeBar.ShadeControl", RanorexRole.Decorator },
            { "Telerik.Windows.Documents.UI.Annotations.CommentsPane", RanorexRole.Decorator },
            { "Telerik.Windows.Documents.UI.HeaderFooterEditModeOverlay", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.RadLine", RanorexRole.Decorator },
            { "Telerik.Windows.Controls.BulletGraph.ComparativeMeasure", RanorexRole.Indicator },
            { "Telerik.Windows.Controls.Gauge.Needle", RanorexRole.Indicator },
            { "Telerik.Windows.Controls.Sparklines.IndicatorItem", RanorexRole.Indicator },
            { "Telerik.Windows.Controls.Sparklines.ScatterItem", RanorexRole.Indicator },
            { "Telerik.Windows.Controls.Timeline.TimelineItemControl", RanorexRole.Indicator },
            { "Telerik.Windows.Controls.Timeline.TimelineInstantItemControl", RanorexRole.Indicator },
            { "Telerik.Windows.Controls.TimeBar.SelectionThumbPreview", RanorexRole.Indicator },
            { "Telerik.Windows.Controls.DataBars.StackedBarItemsControl", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadDataBar", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadStacked100DataBar", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadStackedDataBar", RanorexRole.Picture },
            { "Telerik.Windows.Controls.DataBars.StackedBarItem", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadHorizontalBulletGraph", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadVerticalBulletGraph", RanorexRole.Picture },
            { "Telerik.Windows.Controls.BulletGraph.BarItem", RanorexRole.Picture },
            { "Telerik.Windows.Controls.BulletGraph.EllipseItem", RanorexRole.Picture },
            { "Telerik.Windows.Controls.BulletGraph.QualitativeRange", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadHeatMap", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadAreaSparkline", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadColumnSparkline", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadLinearSparkline", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadScatterSparkline", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadWinLossSparkline", RanorexRole.Picture },
            { "Telerik.Windows.Controls.RadDiagram", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Diagrams.Extensions.RadDiagramPrintPreviewItem", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapEllipseView", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapLineView", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapPathView", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapPolylineView", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapPolygonView", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapRectangleView", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapScale", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.Pushpin", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapEllipse", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapLine", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapPath", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapPinPoint", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapPolyline", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapPolygon", RanorexRole.Picture },
            { "Telerik.Windows.Controls.Map.MapRectangle", RanorexRole.Picture },
            { "Telerik.Windows.Controls.GridView.GridViewCheckBox", RanorexRole.CheckBox },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.NumberFormatAutoCompleteComboBox", RanorexRole.ComboBox },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.NameBox", RanorexRole.ComboBox },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.ColorSelectorDropDown", RanorexRole.ComboBox },
            { "Telerik.Windows.Controls.RadTimeSpanPicker", RanorexRole.DateTime },
            { "Telerik.Windows.Controls.RadTimePicker", RanorexRole.DateTime },
            { "Telerik.Windows.Controls.RadTimeSpanPickerComponent", RanorexRole.DateTime },
            { "Telerik.Windows.Controls.RadDateTimePicker", RanorexRole.DateTime },
            { "Telerik.Windows.Controls.RadMaskedDateTimeInput", RanorexRole.DateTime },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.ScaleFactorSlider", RanorexRole.Slider },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.SpreadsheetGridSplitter", RanorexRole.Grip },
            { "Telerik.Windows.Controls.Data.PropertyGrid.PropertyGridColumnResizer", RanorexRole.Grip },
            { "Telerik.Windows.Controls.GridView.FrozenColumnsSplitter", RanorexRole.Grip },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.RadSpreadsheetStatusBar", RanorexRole.StatusBar },
            { "Telerik.Windows.Controls.Map.MapCommandBar", RanorexRole.MenuBar },
            { "Telerik.Windows.Controls.Map.MapZoomBar", RanorexRole.MenuBar },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.BordersMenu", RanorexRole.List },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.StyleGallery", RanorexRole.List },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.FontGallery", RanorexRole.List },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.ColorGallery", RanorexRole.List },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.ThemeGallery", RanorexRole.List },
            { "Telerik.Windows.Controls.RadLegend", RanorexRole.List },
            { "Telerik.Windows.Controls.Timeline.TimelineStripLineControl", RanorexRole.ListItem },
            { "Telerik.Windows.Controls.TimeBar.TimeSpecialSlotControl", RanorexRole.ListItem },
            { "Telerik.Windows.Controls.RadListView", RanorexRole.Tree },
            { "Telerik.Windows.Controls.RadRibbonTab", RanorexRole.TabPage },
            { "Telerik.Windows.Controls.Separator", RanorexRole.Separator },
            { "Telerik.Windows.Controls.Diagrams.Extensions.SettingsPaneView", RanorexRole.ContextMenu },
            { "Telerik.Windows.Controls.RadDataFilter", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.RadSpreadsheetFormulaBar", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.FunctionsMenu", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.DataValidationInputMessageControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.FilteringPopupControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.GradientFillControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.PatternFillControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.PrintPreviewControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.HeaderFooterDialogTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.HeaderFooterTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.SmallThemeColorPreviewControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.SmallThemeFontPreviewControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.LargeThemePreviewControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Controls.SmallThemePreviewControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.AlignmentTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.BorderTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.FillTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.NumberTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.ProtectionTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.MarginsTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.PageTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.SheetTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.CreateNewThemeColorSampleControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.BorderSelector", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.BorderStyleSelector", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Dialogs.FontTabContent", RanorexRole.Container },
            { "Telerik.Windows.Controls.RadSpreadsheet", RanorexRole.Container },
            { "Telerik.Windows.Controls.Data.DataFilter.FilterControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Data.DataForm.DataFormValidationSummary", RanorexRole.Container },
            { "Telerik.Windows.Controls.Data.PropertyGrid.CollectionEditor", RanorexRole.Container },
            { "Telerik.Windows.Controls.Data.PropertyGrid.CustomEditorBase", RanorexRole.Container },
            { "Telerik.Windows.Controls.Data.PropertyGrid.DropDownEditor", RanorexRole.Container },
            { "Telerik.Windows.Controls.Data.PropertyGrid.FlagEnumEditor", RanorexRole.Container },
            { "Telerik.Windows.Controls.Data.PropertyGrid.ModalEditor", RanorexRole.Container },
            { "Telerik.Windows.Controls.RadColorEditor", RanorexRole.Container },
            { "Telerik.Windows.Controls.RadCalculator", RanorexRole.Container },
            { "Telerik.Windows.Controls.Calculator.CalculatorBase", RanorexRole.Container },
            { "Telerik.Windows.Controls.Map.VisualizationLayer", RanorexRole.Container },
            { "Telerik.Windows.Controls.Timeline.SelectionRegion", RanorexRole.Container },
            { "Telerik.Windows.Controls.RadScheduleView", RanorexRole.Container },
            { "Telerik.Windows.Controls.ScheduleViewBase", RanorexRole.Container },
            { "Telerik.Windows.Controls.RadPivotFieldList", RanorexRole.Container },
            { "Telerik.Windows.Controls.RadWizard", RanorexRole.Container },
            { "Telerik.Windows.Controls.LayoutControl.LayoutControlToolBoxView", RanorexRole.Container },
            { "Telerik.Windows.Controls.ResizeControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Diagrams.Extensions.RadDiagramPrintPreview", RanorexRole.Container },
            { "Telerik.Windows.Controls.Timeline.TimelineAnnotation", RanorexRole.Container },
            { "Telerik.Windows.Controls.Diagrams.Extensions.SettingsPaneHomeControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Diagrams.Extensions.SettingsPaneSizeControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Diagrams.Extensions.SettingsPaneStyleControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Diagrams.Extensions.SettingsPaneTextControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.GridView.ControlPanelItemControl", RanorexRole.Container },
            { "Telerik.Windows.Controls.Spreadsheet.Worksheets.Commands.SetBordersCommandParameter", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.Gauge.Pinpoint", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.TileView.VisibilityHelper", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.ThemingExtensions+DefaultStyleKeyHelper", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.Theme+DefaultStyleKeyHelper", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.Diagrams.Primitives.GraphPaper", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.Chromes.ButtonChrome", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.Chromes.ShadowChrome", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.DragDrop.LinearDropVisual", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.GridView.FieldFilterControl", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.LayoutControl.LayoutControlDragVisual", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.FieldList.Editing.PivotItemsFilteringControl", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.FieldList.Editing.OperatorValueFilterControl", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.RibbonView.KeyTipActivation", RanorexRole.Unknown },
            { "Telerik.Windows.Controls.SystemThemeControl", RanorexRole.Unknown },
        };
    }
}
