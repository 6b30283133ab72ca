/*
 * Represents one spread grid cell as an element that has no remote object of its own. It keeps
 * only its row, column and header flag, and asks the parent grid element for everything else.
 * Rectangle, visibility and text are looked up per cell by row and column, while validity, focus
 * and enabled state come from the grid as a whole. Writes go through the grid's SetAttributeValue,
 * which turns text and selected into remote calls for this cell.
 */
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid
{
    internal class WpfGcSpreadGridCellFlavorElement : WpfCoreFlavorElement, IZombieable, IWin32FlavorElementEquivalent
    {
        /// <summary>
        /// Fixed at construction. Together with rowIndex, it addresses the cell in every call to
        /// the grid and is part of the runtime token.
        /// </summary>
        readonly int columnIndex;
        readonly int rowIndex;
        readonly bool isHeader;
        /// <summary>
        /// The grid element that answers every state and geometry question for this cell. It is
        /// also passed to the base as the apparent parent.
        /// </summary>
        readonly WpfGcSpreadGridFlavorElement parent;

        /// <summary>
        /// Initializes a new instance of the <see cref="WpfGcSpreadGridCellFlavorElement"/> class.
        /// </summary>
        public WpfGcSpreadGridCellFlavorElement(int columnIndex, int rowIndex, bool isHeader, WpfRemoteObject proxy,
            Win32FlavorElement containingElement,
            WpfGcSpreadGridFlavorElement parent)
            : base(proxy, containingElement, parent, WpfChildElementStrategy.Instance)
        {
            this.columnIndex = columnIndex;
            this.rowIndex = rowIndex;
            this.isHeader = isHeader;
            this.parent = parent;
        }

        public int ColumnIndex
        {
            get { return columnIndex; }
        }

        public int RowIndex
        {
            get { return rowIndex; }
        }

        public override bool Valid
        {
            get { return parent.Valid; }
        }

        public override Rectangle ElementRectangle
        {
            get { return parent.GetCellRectangle(RowIndex, ColumnIndex); }
        }

        public override bool IsClientRectangle
        {
            get { return true; }
        }

        public override bool Visible
        {
            get { return parent.IsCellInView(RowIndex, ColumnIndex); }
        }

        public override bool HasFocus
        {
            get { return parent.HasFocus; }
        }

        public override bool Enabled
        {
            get { return parent.Enabled; }
        }

        public override bool EnsureVisible()
        {
            return parent.EnsureVisible();
        }

        public override void Focus()
        {
            parent.Focus();
        }

        public override object GetAttributeValue(Element element, string name)
        {
            // Names are matched exactly, so only these lowercase spellings get an answer, and any
            // other name yields null. Width and height each read ElementRectangle, which asks the
            // grid for the cell bounds again.
            switch (name)
            {
                case "columnindex":
                case "column":
                    return ColumnIndex;
                case "row":
                case "rowindex":
                    return RowIndex;
                case "text":
                    return parent.GetCellText(RowIndex, ColumnIndex);
                case "isheader":
                    return isHeader;
                case "actualwidth":
                case "width":
                    return ElementRectangle.Width;
                case "height":
                case "actualheight":
                    return ElementRectangle.Height;
                default:
                    return null;
            }
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchHierarchy;
            return null;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            capabilities = new[]
            {
                WpfCapabilities.wpfCapability.Name
            };
            preferredCap = null;
            role = Role.Cell;
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            // Only select is handled, by asking the grid to select this row and column. Any other
            // name is ignored, and null is always returned.
            switch (name)
            {
                case "select":
                    parent.SelectCell(RowIndex, ColumnIndex);
                    break;
            }

            return null;
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            // The grid handles text and selected for a cell element itself and passes every other
            // name on to its own apparent parent.
            parent.SetAttributeValue(element, name, value);
        }

        /// <summary>
        /// Adds column and row to the window handle and kind string, so two cells of one grid get
        /// different tokens, for example column 2 row 5 versus column 5 row 2.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            return new object[]
            {
                WpfRemoteObject.Remote.Handle.Value,
                "GcSpreadGridCell",
                ColumnIndex,
                RowIndex
            };
        }

    }
}
