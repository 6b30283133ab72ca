/*
 * Adds child elements under Excel elements during a glue rule run, choosing what to add from the
 * type of the source flavor element. A worksheet gets one element per shape, plus row and column
 * range elements. These cover the visible window widened by a 25-cell margin and by the used
 * range. A row or column range gets one cell element per cell, and a shape hosting an OLE object
 * gets one child for that object. Sources whose role is Cell are skipped. Any exception is logged
 * as a warning instead of ending the rule run.
 */
using System;
using Microsoft.Office.Interop.Excel;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Data;
using static Ranorex.Core.Util;
using Ranorex.Plugin;

namespace Ranorex.Plugin
{
    /// <summary>
    /// ExcelWorkSheetElementRule class.
    /// It adds child elements to the given WorkSheet
    /// </summary>
    public class ExcelWorkSheetElementRule : LineageGlueRule
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public ExcelWorkSheetElementRule()
            : base(@"excelelementrule", "Creates elements for the Excel WorkSheets",
            OfficeFlavor.FlavorName, OfficeFlavor.FlavorName, Action.Create)
        {}
        
        /// <summary>
        /// Executes the rule.
        /// </summary>
        /// <param name="state">The GlueRuleExecutionState of the current execution.</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            // Cells get no children from this rule.
            if (state.SourceElement.Role == Role.Cell)
            {
                return;
            }
            
            try
            {
                TryAddWorkSheetElements(state);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Failed to add work sheet child elements \n" + ex);
            }
        }
        
        /// <summary>
        /// The bounds are the visible window plus a 25-cell margin, widened to take in the
        /// used range. For example, visible rows 100 to 139 (Row 100, 40 rows) and a used
        /// range of rows 1 to 10 give StartRow min(1, max(75, 1)) = 1 and EndRow max(100 + 40 +
        /// 25, 1 + 10) = 165. Visible columns 3 to 12 and a used range of columns 2 to 6 give
        /// StartColumn min(2, 1) = 1 and EndColumn max(38, 7) = 38.
        /// </summary>
        internal static RangeBounds GetApplicableRangeBounds(Window wbWind, Worksheet ws)
        {
            var applicableRangeBounds = RangeBounds.Empty;
            var visibleRange = wbWind.VisibleRange;
            // If reading UsedRange throws, GetUsedRange returns null and the visible range stands
            // in, so the bounds become the visible window plus the margin.
            var usedRange = ExcelWorkSheetElementRule.GetUsedRange(ws) ?? visibleRange;

            applicableRangeBounds.StartRow = Math.Min(usedRange.Row, Math.Max(visibleRange.Row - 25, 1));
            applicableRangeBounds.StartColumn = Math.Min(usedRange.Column, Math.Max(visibleRange.Column - 25, 1));
            applicableRangeBounds.EndRow =
                Math.Max(visibleRange.Row + visibleRange.Rows.Count + 25, usedRange.Row + usedRange.Rows.Count);
            applicableRangeBounds.EndColumn = Math.Max(visibleRange.Column + visibleRange.Columns.Count + 25,
                usedRange.Column + usedRange.Columns.Count);

            return applicableRangeBounds;
        }

        /// <summary>
        /// Returns null, after logging, instead of throwing when the worksheet's used range cannot
        /// be read.
        /// </summary>
        private static Range GetUsedRange(Worksheet ws)
        {
            Range usedRange = null;
            try
            {
                usedRange = ws.UsedRange;
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Unable to get excel used range \n" + ex);
            }
            return usedRange;
        }

        /// <summary>
        /// A source with role Row walks right along the range's first row; a source with role
        /// Column walks down its first column; count is the range's cell count. Example: a
        /// four-cell row range starting at column 3, row 5 yields cells for columns 3 to 6 in row
        /// 5. Any other role adds nothing.
        /// </summary>
        private static void TryAddCells(ExcelRangeFlavorElement rangeFlavorElement, GlueRuleExecutionState state)
        {
            using (new EnUsCultureContext())
            {
                var wsFlavorElement = rangeFlavorElement.WorkSheetFlavorElement;
                var ws = wsFlavorElement.WorkSheet;
                
                var wsName = ws.Name;
                // The worksheet's Parent is cast to _Workbook to read the workbook name stored on
                // each cell element.
                var wbName = ((_Workbook) ws.Parent)
                    .Name;
                var lineageRole = state.SourceElement.Role;
                var range = rangeFlavorElement.Range;
                var count = range.Count;
                var startColumn = range.Column;
                var startRow = range.Row;
                
                if (lineageRole == Role.Row)
                {
                    for (var column = startColumn; column < startColumn + count; column++)
                    {
                        var cellAddress = ExcelRangeFlavorElement.GetCellAddress(startRow,column);
                        state.AddElement(new ExcelRangeFlavorElement(lineageRole, Role.Cell, cellAddress,
                            wbName, wsName, wsFlavorElement));
                    }
                }
                else if (lineageRole == Role.Column)
                {
                    for (var row = startRow; row < startRow + count; row++)
                    {
                        var cellAddress = ExcelRangeFlavorElement.GetCellAddress(row, startColumn);
                        state.AddElement(new ExcelRangeFlavorElement(lineageRole, Role.Cell, cellAddress,
                            wbName, wsName, wsFlavorElement));
                    }
                }
            }
        }

        /// <summary>
        /// Rows run from StartRow to EndRow inclusive, each spanning StartColumn to EndColumn.
        /// Columns run from StartColumn while below EndColumn, each spanning StartRow to EndRow.
        /// With the bounds from the GetApplicableRangeBounds example, this gives 165 row elements
        /// (rows 1 to 165) and 37 column elements (columns 1 to 37).
        /// </summary>
        private static void TryAddRowsAndColumns(ExcelWorkSheetFlavorElement wsFlavorElement, GlueRuleExecutionState state)
        {
            using (new EnUsCultureContext())
            {
                var wbWindow = wsFlavorElement.WorkBookWindow;
                var worksheet = wsFlavorElement.WorkSheet;
                var wsName = worksheet.Name;
                var wbName = ((_Workbook) worksheet.Parent)
                    .Name;
                var applicableRangeBounds = GetApplicableRangeBounds(wbWindow, worksheet);

                var collectionAddress = string.Empty;
                for (var row = applicableRangeBounds.StartRow; row <= applicableRangeBounds.EndRow; row++)
                {
                    collectionAddress = ExcelRangeFlavorElement.GetRowAddress(row, applicableRangeBounds.StartColumn, applicableRangeBounds.EndColumn);
                    state.AddElement(new ExcelRangeFlavorElement(Role.Table, Role.Row, collectionAddress, wbName, wsName, wsFlavorElement));
                }

                for (var column = applicableRangeBounds.StartColumn; column < applicableRangeBounds.EndColumn; column++)
                {
                    collectionAddress = ExcelRangeFlavorElement.GetColumnAddress(column, applicableRangeBounds.StartRow, applicableRangeBounds.EndRow);
                    state.AddElement(new ExcelRangeFlavorElement(Role.Table, Role.Column, collectionAddress, wbName, wsName, wsFlavorElement));
                }
            }
        }

        private static void TryAddShapes(ExcelWorkSheetFlavorElement wsFlavorElement, GlueRuleExecutionState state)
        {
            using (new EnUsCultureContext())
            {
                // One element per shape, in the order of the worksheet's Shapes collection.
                foreach (Shape shape in wsFlavorElement.WorkSheet.Shapes)
                {
                    state.AddElement(new ExcelShapeFlavorElement(shape, wsFlavorElement));
                }
            }
        }

        /// <summary>
        /// Only shapes whose OLEFormat object is an OLEObject get a child. If the embedded object
        /// implements IAccessible, an MSAA-backed element carrying the current bucket is added;
        /// otherwise a plain OLE object element is added.
        /// </summary>
        private static void TryAddShapeChildObjets(ExcelShapeFlavorElement shapeFlavorElement, GlueRuleExecutionState state)
        {
            using (new EnUsCultureContext())
            {
                var oleObject = shapeFlavorElement.Shape.OLEFormat.Object as OLEObject;
                if (oleObject != null)
                {
                    var accessible = oleObject.Object as Accessibility.IAccessible;
                    if (accessible != null)
                    {
                        state.AddElement(new ExcelMsaaOleObjectFlavorElement(shapeFlavorElement,accessible, new BucketInfo(state.Bucket)));
                    }
                    else
                    {
                        state.AddElement(new ExcelOleObjectFlavorElement(shapeFlavorElement));
                    }
                }
            }
        }
        
        /// <summary>
        /// Checks for a range first, then a shape, then a worksheet; a source matching none of them
        /// adds nothing. For a worksheet, shapes are added before rows and columns.
        /// </summary>
        private static void TryAddWorkSheetElements(GlueRuleExecutionState state)
        {
                    var rangeFlavorElement = state.SourceFlavorElement as ExcelRangeFlavorElement;
                if (rangeFlavorElement != null)
                {
                    TryAddCells(rangeFlavorElement, state);
                    return;
                }
                
                var shapeFlavorElement = state.SourceFlavorElement as ExcelShapeFlavorElement;
                if (shapeFlavorElement != null)
                {
                    TryAddShapeChildObjets(shapeFlavorElement, state);
                    return;
                }
                
                var wsFlavorElement = state.SourceFlavorElement as ExcelWorkSheetFlavorElement;
                if (wsFlavorElement != null)
                {
                    TryAddShapes(wsFlavorElement, state);
                    TryAddRowsAndColumns(wsFlavorElement, state);
                }
        }
    }
}
