/*
 * Wraps one column of an SAP GuiGridView, addressed by its column id, as a Ranorex element with
 * role Column. Its bounds run from the header area above the first visible row down to the bottom
 * of the grid, shifted to screen coordinates by the container's rectangle. Attribute reads return
 * the column title, its selection state and its index, and focus moves the grid's current column.
 * Internal properties expose the grid, column id, index and container to other plugin code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// SAP FlavorElement instance representing a GridView column.
    /// </summary>
    public class SapGridColumnFlavorElement : FlavorElement
    {
        /// <summary>
        /// Supplies the screen origin for the column rectangle and the result of Valid.
        /// </summary>
        private readonly SapFlavorElement container;
        private readonly Interop.SAPFEWSELib.GuiGridView sapGrid;
        private readonly String colId;
        private readonly int colIndex;
        
        internal SapGridColumnFlavorElement(Interop.SAPFEWSELib.GuiGridView grid, String colId, int colIndex, SapFlavorElement containerFlavorElement) : base("sap")
        {
            sapGrid = grid;
            this.colId = colId;
            container = containerFlavorElement;
            this.colIndex = colIndex;
        }

        /// <inheritdoc/>
        public override Rectangle ElementRectangle
        {
            get
            {
                try
                { 
                    bool SapRowOffSet = SapConfiguration.SapRowOffSet;
                    // The measured row follows the first visible row, so the rectangle tracks
                    // scrolling; it moves one row down when SapConfiguration.SapRowOffSet is on.
                    int frstrow = sapGrid.FirstVisibleRow;
                    if (SapRowOffSet)
                    {
                        frstrow = frstrow + 1;
                    }
                    int height = sapGrid.GetCellHeight(frstrow, colId);
                    // The top is lifted by one cell height to cover the header, and the height
                    // then runs to the grid's height. Example: a cell top of 60 with height 20 in
                    // a grid 300 high gives a rectangle starting at 40 and 260 high, before the
                    // container offset is added.
                    int top = sapGrid.GetCellTop(frstrow, colId) - height; 
                    var r = new Rectangle(sapGrid.GetCellLeft(frstrow, colId),
                                      top,
                                      sapGrid.GetCellWidth(frstrow, colId),
                                      sapGrid.Height - top);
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
        public override bool Visible
        {
            get { return true; }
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
                    // Focus is judged by column alone, so a current cell in any row of this column
                    // counts; exceptions report false.
                    return sapGrid.CurrentCellColumn == colId;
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

        internal string SapColId 
        {
            get { return colId; }
        }
        
        internal int ColIndex 
        {
            get { return colIndex; }
        }
        
        internal SapFlavorElement Container 
        {
            get { return container; }
        }

        /// <inheritdoc/>
        public override void GetElementCapabilities(Element parent, out Role role, out String[] capabilities, out String preferredCap)
        {
            role = Role.Column;
            preferredCap = "column";
            capabilities = new String[0];
        }

        /// <inheritdoc/>
        public override object GetAttributeValue(Element element, string name)
        {
            if (name == "text")
            {
                return sapGrid.GetDisplayedColumnTitle(colId);
            }
            if (name == "selected")
            {
                // Selection is an exact match of the column id against the grid's selected column
                // ids.
                foreach (string selection in sapGrid.SelectedColumns as Interop.SAPFEWSELib.GuiCollection)
                {
                    if (colId == selection)
                    {
                        return true;
                    }
                }
                return false;
            }
            if (name == "index")
            {
                return colIndex;
            }

            // Names other than text, selected and index yield null.
            return null;
        }

        /// <inheritdoc/>
        public override void SetAttributeValue(Element element, string name, object value)
        {

        }
        
        /// <inheritdoc/>
        public override bool EnsureVisible()
        {
            return true;
        }

        /// <inheritdoc/>
        public override void Focus()
        {
            // Only the current column is changed; the grid's current row is left as it is.
            sapGrid.CurrentCellColumn = colId;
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
            // Identifies the column by its id alone; the index is not part of the token.
            return new object[] { "sapcol", colId };
        }
    }
}
