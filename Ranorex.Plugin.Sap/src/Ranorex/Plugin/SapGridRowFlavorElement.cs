/*
 * Wraps one row of an SAP GuiGridView, addressed by its row index, as a Ranorex element with role
 * Row. Bounds span the grid's full width at the height of that row and are shifted to screen
 * coordinates by the container's rectangle, while validity follows the container. Selection state
 * is looked up through SapFlavorElement.ParseSelection, and EnsureVisible scrolls the grid so the
 * row falls inside the visible range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// SAP FlavorElement instance representing a GridView row.
    /// </summary>
    public class SapGridRowFlavorElement : FlavorElement
    {
        private readonly SapFlavorElement container;
        private readonly Interop.SAPFEWSELib.GuiGridView sapGrid;
        private readonly int rowIndex;
        
        internal SapGridRowFlavorElement(Interop.SAPFEWSELib.GuiGridView grid, int rowIndex, SapFlavorElement containerFlavorElement) : base("sap")
        {
            sapGrid = grid;
            this.rowIndex = rowIndex;
            container = containerFlavorElement;
        }

        /// <inheritdoc/>
        public override Rectangle ElementRectangle
        {
            get
            {
                try
                {
                    int RwIndex = rowIndex;
                    // With SapConfiguration.SapRowOffSet on, geometry is read from the row one
                    // below the index.
                    if (SapConfiguration.SapRowOffSet)
                    {
                        RwIndex = rowIndex + 1;
                    }
                    // An empty column id is passed to the cell geometry calls, and the width is
                    // that of the whole grid rather than of one cell.
                    var r = new Rectangle(sapGrid.GetCellLeft(RwIndex, ""),
                                      sapGrid.GetCellTop(RwIndex, ""),
                                      sapGrid.Width,
                                      sapGrid.GetCellHeight(RwIndex, ""));
                    var c = container.ElementRectangle;
                    r.Offset(c.Location);
                    return r;
                }
                catch (Exception)
                {
                    // Any failure while querying the grid yields an empty rectangle.
                    return Rectangle.Empty;
                }
            }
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
        public override bool Visible
        {
            // A row counts as visible when its cell in the first visible column has a positive
            // height; this uses rowIndex without the configured offset.
            get { return sapGrid.GetCellHeight(rowIndex, sapGrid.FirstVisibleColumn) > 0; }
        }

        /// <inheritdoc/>
        public override bool HasFocus
        {
            get {
                try
                {
                    // Only the current row is compared; exceptions report false.
                    return sapGrid.CurrentCellRow == rowIndex;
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

        internal Interop.SAPFEWSELib.GuiGridView SapGrid 
        {
            get { return sapGrid; }
        }

        internal int RowIndex 
        {
            get { return rowIndex; }
        }
        
        internal SapFlavorElement Container 
        {
            get { return container; }
        }

        /// <inheritdoc/>
        public override void GetElementCapabilities(Element parent, out Role role, out String[] capabilities, out String preferredCap)
        {
            role = Role.Row;
            preferredCap = "row";
            capabilities = new String[0];
        }

        /// <inheritdoc/>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "index")
            {
                return rowIndex;
            }
            if (name == "selected")
            {
                // The grid's selected rows value is parsed by SapFlavorElement.ParseSelection, and
                // the result is searched for this row index.
                return SapFlavorElement.ParseSelection(sapGrid.SelectedRows).Contains(rowIndex);
            }
            return null;
        }

        /// <inheritdoc/>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            if (name == "selected")
            {
                // The value is only type-checked as a bool; nothing is written to the grid.
                AssertArgumentType(typeof(bool), value);
            }
        }
        
        /// <inheritdoc/>
        public override bool EnsureVisible()
        {
            int frstRow = sapGrid.FirstVisibleRow;
            // lstRow is the first index past the visible range.
            int lstRow = frstRow + sapGrid.VisibleRowCount;
            if (rowIndex < frstRow)
            {
                sapGrid.FirstVisibleRow = rowIndex;
            }
            else if (rowIndex >= lstRow)
            {
                // Scrolls so the row becomes the last visible one. Example: with first row 10 and
                // 5 visible rows the range is 10 to 14; row 3 makes 3 the first row, row 20 sets
                // the first row to 16 so rows 16 to 20 show, and rows 10 to 14 cause no scrolling.
                sapGrid.FirstVisibleRow = rowIndex - sapGrid.VisibleRowCount + 1;
            }
            // Reports success whether or not any scrolling was done.
            return true;
        }

        /// <inheritdoc/>
        public override void Focus()
        {
            sapGrid.CurrentCellRow = rowIndex;
        }
        
        /// <inheritdoc/>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return null;
        }
        
        /// <inheritdoc/>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            if (name == "select")
            {
                // Only the arguments are checked here, against an empty list of expected types.
                AssertArgumentTypes(new System.Type[] {}, args);
            }
            return null;
        }
        
        /// <inheritdoc />
        protected override object[] GetRuntimeTokenValues()
        {
            // Identifies the row by its index alone.
            return new object[] { "saprow", rowIndex };
        }
    }
}
