/*
 * Resolves roles first by exact full type name from a fixed table and, when the name is not
 * listed, by suffix patterns that apply only to names starting with Infragistics. The table also
 * lists System.Windows.Controls and Microsoft.Windows.Controls types, so non-Infragistics types
 * can match here, but only by exact name. Its suffix list (Adapter, Separator, Toolbar, Gauge)
 * differs from the one in InfragisticsCustomLowPriorityRule (Control, MenuItem, Chart), and each
 * class keeps its own private copy of the pattern method.
 */
namespace Ranorex.Plugin.Wpf
{
	using System;
	using System.Collections.Generic;
	using System.Windows;

	
	/// <summary>
	/// Extends the controls as defined in RoleDefinitions.xml
	/// </summary>
	internal class InfragisticsCustomHighPriorityRule : IRoleTypeRule {
		/// <summary>
		/// Keys are exact full names compared case-sensitively, so a subclass is not matched here
		/// and goes to the suffix rules instead. For example,
		/// "Infragistics.Windows.DataPresenter.CellValuePresenter" yields Cell, while a derived
		/// type named "Infragistics.Custom.MyCellValuePresenter" yields Unknown because no suffix
		/// rule matches.
		/// </summary>
		private static readonly Dictionary<string, RanorexRole> map = new Dictionary<string, RanorexRole> {
            {"Infragistics.Controls.Primitives.ExpansionIndicator", RanorexRole.Indicator},
            {"Infragistics.Windows.ExpanderDecorator", RanorexRole.Decorator},
            {"Infragistics.Windows.Ribbon.RibbonContextMenu", RanorexRole.ContextMenu},
            {"Infragistics.Windows.Ribbon.RibbonGroup", RanorexRole.ToolBar},
            {"Infragistics.Windows.Ribbon.GalleryItemGroup", RanorexRole.ToolBar},
            {"Infragistics.Windows.DataPresenter.FixedRecordButton", RanorexRole.Button},
            {"Infragistics.ScrollTipInfo", RanorexRole.ToolTip},
            {"Infragistics.Windows.OutlookBar.XamOutlookBar", RanorexRole.ToolBar},
            {"Infragistics.Windows.Reporting.XamReportPreview", RanorexRole.Picture},
            {"Infragistics.Controls.Charts.HierarchicalRingSeries", RanorexRole.Picture},
            {"Infragistics.Controls.Charts.XamDiagramToolbox", RanorexRole.ToolBar},
            {"Infragistics.Controls.Menus.XamDataTreeNodeControl", RanorexRole.TreeItem},
            {"Infragistics.Controls.Timelines.EventControl", RanorexRole.Decorator},
            {"Infragistics.Windows.Controls.AutomationControl", RanorexRole.Decorator},
            {"Infragistics.Windows.DataPresenter.CarouselBreadcrumbControl", RanorexRole.Decorator},
            {"Infragistics.Windows.DataPresenter.CustomFilterSelectionControl", RanorexRole.Decorator},
            {"Infragistics.Controls.Menus.XamRadialMenu", RanorexRole.MenuBar},
            {"Infragistics.Controls.Grids.Primitives.FormulaBarTextEditorControl", RanorexRole.Text},
            {"Infragistics.Controls.Grids.Primitives.SpreadsheetCellEditor", RanorexRole.Text},
            {"Infragistics.Controls.Interactions.Primitives.FormulaEditorTextBox", RanorexRole.Text},
            {"Infragistics.Controls.Grids.PivotEditControl", RanorexRole.Text},
            {"Infragistics.Controls.Maps.XamMap", RanorexRole.Container},
            {"Infragistics.Controls.Maps.MapViewport", RanorexRole.Container},
            {"Infragistics.Windows.DataPresenter.SummaryRecordContentArea", RanorexRole.Container},
            {"Infragistics.Controls.Schedules.Primitives.GanttTimescaleArea", RanorexRole.Container},
            {"Infragistics.Controls.XamZoombar", RanorexRole.Container},
            {"Infragistics.Windows.DataPresenter.CellValuePresenter", RanorexRole.Cell},
            {"Infragistics.Windows.DataPresenter.FilterCellValuePresenter", RanorexRole.Cell},
            {"Infragistics.Windows.DataPresenter.TreeCellValuePresenter", RanorexRole.Cell},
            {"Infragistics.Windows.DataPresenter.SummaryRecordPresenter", RanorexRole.Row},
            {"Infragistics.Windows.DataPresenter.DataRecordPresenter", RanorexRole.Row},
            {"Infragistics.Windows.DataPresenter.VirtualizingDataRecordCellPanel", RanorexRole.Row},
            {"Infragistics.Windows.DataPresenter.VirtualizingSummaryCellPanel", RanorexRole.Row},
            {"System.Windows.Controls.AutoCompleteBox", RanorexRole.ComboBox},
            {"Microsoft.Windows.Controls.DataGridRow", RanorexRole.Row},
            {"Microsoft.Windows.Controls.Primitives.DataGridColumnHeader", RanorexRole.Column},
            {"Microsoft.Windows.Controls.Primitives.DataGridRowHeader", RanorexRole.Row},
            {"Microsoft.Windows.Controls.Primitives.DataGridColumnHeadersPresenter", RanorexRole.Container},
            {"Microsoft.Windows.Controls.Primitives.DataGridCellsPresenter", RanorexRole.Container},
            {"System.Windows.Controls.Rating", RanorexRole.Slider},
            {"System.Windows.Controls.RatingItem", RanorexRole.ListItem},
            {"System.Windows.Controls.Ribbon.RibbonTab", RanorexRole.TabPage},
            {"System.Windows.Controls.Ribbon.Ribbon", RanorexRole.TabPageList},
            {"System.Windows.Controls.Ribbon.RibbonGroup", RanorexRole.Container},
            {"System.Windows.Controls.Primitives.UniformGrid", RanorexRole.Container},
		};
		
		/// <summary>
		/// Table entries win over the suffix rules, so a listed type whose name also ends in, for
		/// example, Separator still gets its table role. A null argument throws
		/// NullReferenceException at GetType.
		/// </summary>
		public RanorexRole GetRole(System.Windows.DependencyObject dependencyObject) {
			string fullName = dependencyObject.GetType().FullName;
			if(map.ContainsKey(fullName)) {
				return map[fullName];
			}
			return InfragisticGeneralRule(fullName);
		}

		/// <summary>
		/// Suffixes are tried in order and the first hit returns; names that do not start with
		/// Infragistics return Unknown at once. For example, "Infragistics.Foo.MainToolbar" gives
		/// ToolBar and "Infragistics.Foo.LinearGauge" gives Picture, while
		/// "Infragistics.Foo.MainToolBar" gives Unknown because the comparison is case-sensitive.
		/// </summary>
		private static RanorexRole InfragisticGeneralRule(string fullTypeName) {
			if(!fullTypeName.StartsWith("Infragistics")) {
				return RanorexRole.Unknown;
			}
			if(fullTypeName.EndsWith("Adapter")) {
				return RanorexRole.Decorator;
			}
			if(fullTypeName.EndsWith("Separator")) {
				return RanorexRole.Separator;;
			}
			if(fullTypeName.EndsWith("Toolbar")) {
				return RanorexRole.ToolBar;
			}
			if(fullTypeName.EndsWith("Gauge")) {
				return RanorexRole.Picture;
			}
			return RanorexRole.Unknown;
		}

		/// <summary>
		/// This is a stateless shared instance; the lookup table is static.
		/// </summary>
		public static readonly IRoleTypeRule Instance = new InfragisticsCustomHighPriorityRule();
	}
}
