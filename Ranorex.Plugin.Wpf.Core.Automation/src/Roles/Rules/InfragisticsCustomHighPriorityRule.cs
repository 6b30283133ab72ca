/*
 * Resolves roles for known third-party and toolkit controls in two steps: an exact match of the
 * full type name against a fixed dictionary, then, for names starting with Infragistics, a
 * fallback based on the name's suffix. The dictionary also covers WPF Toolkit, DataGrid and Ribbon
 * types from System.Windows.Controls and Microsoft.Windows.Controls. Those are resolved only by
 * exact name, because the fallback ignores any name that does not start with Infragistics. The
 * class holds only static read-only data, so the shared Instance can serve all callers.
 */
using System.Collections.Generic;
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.Roles.Rules
{
    internal class InfragisticsCustomHighPriorityRule : IRoleTypeRule
    {
        public RanorexRole GetRole(DependencyObject dependencyObject)
        {
            // Full names include the namespace, so the Infragistics RibbonGroup and the
            // System.Windows.Controls.Ribbon RibbonGroup stay distinct and map to ToolBar and
            // Container respectively.
            var fullTypeName = dependencyObject.GetType().FullName;
            // An exact hit wins over the suffix fallback. For example,
            // Infragistics.Controls.Grids.PivotEditControl returns Text here, whereas
            // InfragisticsCustomLowPriorityRule would give Container for its Control suffix.
            if (map.ContainsKey(fullTypeName))
            {
                return map[fullTypeName];
            }

            return InfragisticGeneralRule(fullTypeName);
        }

        /// <summary>
        /// Only names starting with Infragistics get past the first test. None of the four suffixes
        /// is a suffix of another, so at most one branch applies. For example,
        /// Infragistics.Sample.RadialGauge skips Adapter, Separator and Toolbar and returns
        /// Picture, while a name with none of these suffixes gives Unknown.
        /// </summary>
        private static RanorexRole InfragisticGeneralRule(string fullTypeName)
        {
            if (!fullTypeName.StartsWith("Infragistics"))
            {
                return RanorexRole.Unknown;
            }

            if (fullTypeName.EndsWith("Adapter"))
            {
                return RanorexRole.Decorator;
            }
            if (fullTypeName.EndsWith("Separator"))
            {
                return RanorexRole.Separator;
            }

            if (fullTypeName.EndsWith("Toolbar"))
            {
                return RanorexRole.ToolBar;
            }

            if (fullTypeName.EndsWith("Gauge"))
            {
                return RanorexRole.Picture;
            }

            return RanorexRole.Unknown;
        }

        public static readonly IRoleTypeRule Instance = new InfragisticsCustomHighPriorityRule();

        /// <summary>
        /// Keys are exact, case-sensitive full type names, so subclasses are not found. Adding a
        /// control means adding its full name here. A key that already exists makes Add throw
        /// during static initialization, so the class fails on first use.
        /// </summary>
        private static readonly Dictionary<string, RanorexRole> map = new Dictionary<string, RanorexRole>
        {
            #region Infragistic Controls
            {"Infragistics.Controls.Primitives.ExpansionIndicator", RanorexRole.Indicator},
            {"Infragistics.Windows.ExpanderDecorator", RanorexRole.Decorator}, // Represents a decorator for the Expander type.
            {"Infragistics.Windows.Ribbon.RibbonContextMenu", RanorexRole.ContextMenu},
            {"Infragistics.Windows.Ribbon.RibbonGroup", RanorexRole.ToolBar}, // Represents a logical group on a Ribbon tab.
            {"Infragistics.Windows.Ribbon.GalleryItemGroup", RanorexRole.ToolBar},
            {"Infragistics.Windows.DataPresenter.FixedRecordButton", RanorexRole.Button},
            {"Infragistics.ScrollTipInfo", RanorexRole.ToolTip},
            {"Infragistics.Windows.OutlookBar.XamOutlookBar", RanorexRole.ToolBar}, // Represents an Outlook-style navigation bar.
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
            #endregion
        };
    }
}
