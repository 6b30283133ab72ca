/*
 * Wraps a single cell of an SAP GuiGridView as a Ranorex element with role Cell, or the column
 * header when the row index is -1. Every query goes live to the grid using the row index and
 * column id given at construction; nothing else about the cell is cached. Screen bounds come from
 * grid-relative cell geometry shifted by the containing element's rectangle, and validity is taken
 * from that container. Attribute reads, the text write, selection and focus all address the grid
 * with the same row index and column id pair.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{   
    /// <summary>
    /// SAP FlavorElement instance representing a GridView cell.
    /// </summary>
    public class SapGridCellFlavorElement : FlavorElement
    {
        /// <summary>
        /// Element that owns the grid; its rectangle supplies the screen origin for cell
        /// coordinates, and its Valid result is reused here.
        /// </summary>
        private readonly SapFlavorElement container;
        private readonly Interop.SAPFEWSELib.GuiGridView grid;
        private readonly String colId;
        /// <summary>
        /// colIndex is only reported through the columnindex attribute; every grid call addresses
        /// the column by colId.
        /// </summary>
        private readonly int colIndex, rowIndex;
        /// <summary>
        /// Set when rowIndex is -1; header cells read the column title instead of a cell value, and
        /// their text cannot be written.
        /// </summary>
        private readonly bool isHeader;
        
        internal SapGridCellFlavorElement(Interop.SAPFEWSELib.GuiGridView grid, int rowIndex, int colIndex, String colId, SapFlavorElement containerFlavorElement)
            : base("sap")
        {
            this.colIndex = colIndex;
            this.rowIndex = rowIndex;
            this.grid = grid;
            container = containerFlavorElement;
            this.colId = colId;
            isHeader = rowIndex == -1;
        }

        /// <inheritdoc/>
        public override Rectangle ElementRectangle
        {
            get
            {
                try
                {
                    Rectangle r;
                    // When SapConfiguration.SapRowOffSet is on, geometry calls use the row one
                    // below the logical index, and the header is measured against row 1 instead of
                    // row 0.
                    bool SapRowOffSet = SapConfiguration.SapRowOffSet;
					int rowOffSetCol = 0;
                    int nextRowIndex = rowIndex;
                    if (SapRowOffSet)
                    {
						rowOffSetCol = 1;
                        nextRowIndex = rowIndex + 1;
                    }
                    if (isHeader)
                    {
                        // The header is placed one cell height above the measured row: with a cell
                        // top of 40 and a height of 20 at that row, the header rectangle starts at
                        // 20 and is 20 high.
                        int h = grid.GetCellHeight(rowOffSetCol, colId);
                        r = new Rectangle(grid.GetCellLeft(rowOffSetCol, colId), grid.GetCellTop(rowOffSetCol, colId) - h, grid.GetCellWidth(rowOffSetCol, colId), h);
                    }
                    else
                    {
                        r = new Rectangle(grid.GetCellLeft(nextRowIndex, colId), grid.GetCellTop(nextRowIndex, colId), grid.GetCellWidth(nextRowIndex, colId), grid.GetCellHeight(nextRowIndex, colId));
                    }
                    // Cell positions are relative to the grid, so the container's screen location
                    // is added to get screen coordinates.
                    var c = container.ElementRectangle;
                    r.Offset(c.Location);
                    return r;
                }
                catch (Exception)
                {
                    // Any failure while querying the grid yields an empty rectangle rather than an
                    // exception.
                    return Rectangle.Empty;
                }
            }
        }

        /// <inheritdoc/>
        public override bool Visible
        {
            // Headers always count as visible; other cells count as visible when the grid reports
            // a positive height at rowIndex, used here without the configured row offset.
            get { return isHeader || grid.GetCellHeight(rowIndex, colId) > 0; }
        }

        /// <inheritdoc/>
        public override bool Valid
        {
            get { return container.Valid; }
        }

        /// <inheritdoc/>
        public override bool IsClientRectangle 
        { 
            get { return false; } 
        }

        /// <inheritdoc/>
        public override bool HasFocus
        {
            get {
                try
                {
                    // Both the current column id and the current row must match; exceptions from
                    // the grid are swallowed and reported as no focus.
                    return grid.CurrentCellColumn == colId && grid.CurrentCellRow == rowIndex;
                }
                catch (Exception) { }
                return false;
            }
        }

        /// <inheritdoc/>
        public override bool Enabled
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public override void GetElementCapabilities(Element parent, out Role role, out String[] capabilities, out String preferredCap)
        {
            role = Role.Cell;
            preferredCap = "cell";
            capabilities = new String[] { "sapitem" };
        }

        /// <inheritdoc/>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "text")
            {
                // Header cells report the displayed column title; other cells report the cell
                // value at rowIndex.
                return isHeader ? grid.GetDisplayedColumnTitle(colId) : grid.GetCellValue(rowIndex, colId);
            }
            if (name == "rowindex")
            {
                return rowIndex;
            }
            if (name == "columnindex")
            {
                return colIndex;
            }
            if (name == "isheader")
            {
                return isHeader;
            }
            if (name == "image")
            {
                return null;
            }
            if (name == "selected")
            {
                // Selected cells are compared as "row,column" strings, so row 3 of column COL1
                // matches only the entry "3,COL1".
                String rowAndCol = rowIndex + "," + colId;
                foreach (string selection in grid.SelectedCells as Interop.SAPFEWSELib.GuiCollection)
                {
                    if (selection == rowAndCol)
                    {
                        return true;
                    }
                }
                return false;
            }
            if (name == "color")
            {
                var color = grid.GetCellColor(rowIndex, colId);
                // The color is formatted as uppercase hexadecimal padded to six digits, so a value
                // of 255 becomes "0000FF".
                return color.ToString("X06");
            }
            if (name == "state")
            {
                return grid.GetCellState(rowIndex, colId);
            }
            if (name == "icon")
            {
                // Empty icon and tooltip strings are reported as null, the same as a missing
                // value.
                return EmptyToNull(grid.GetCellIcon(rowIndex, colId));
            }
            if (name == "tooltip")
            {
                return EmptyToNull(grid.GetCellTooltip(rowIndex, colId));                
            }
            if (name == "type")
            {
                return grid.GetCellType(rowIndex, colId);
            }
            if (name == "colid")
            {
                return colId;
            }
            // Attribute names not handled above yield null.
            return null;
        }

        /// <inheritdoc/>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            // Only the text of non-header cells can be written; the value is converted with
            // ToString, and other attribute names are ignored.
            if (name == "text" && !isHeader)
            {
                grid.ModifyCell(rowIndex, colId, value.ToString());
            }
        }
        
        /// <inheritdoc/>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            // Selecting adds the same "row,column" string that the selected attribute searches for
            // to the grid's selected cells collection.
            if (name == "select")
            {
                (grid.SelectedCells as Interop.SAPFEWSELib.GuiCollection).Add(rowIndex + "," + colId);
            }
            return null;
        }

        /// <inheritdoc/>
        public override bool EnsureVisible()
        {
            return true;
        }

        /// <inheritdoc/>
        public override void Focus()
        {
            // Focus sets the grid's current row and then its current column; HasFocus checks both.
            grid.CurrentCellRow = rowIndex;
            grid.CurrentCellColumn = colId;
        }
        
        /// <inheritdoc/>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return null;
        }
        
        /// <inheritdoc />
        protected override object[] GetRuntimeTokenValues()
        {
            // Identifies the cell by row index and column id; the column index is not part of the
            // token.
            return new object[] { "cell", rowIndex, colId };
        }
        /// <summary>
        /// Maps null and empty strings to null and passes every other string through unchanged.
        /// </summary>
        private static string EmptyToNull(string input)
        {
            if(string.IsNullOrEmpty(input))
            {
                return null;
            }
            return input;
        }
    }
}
