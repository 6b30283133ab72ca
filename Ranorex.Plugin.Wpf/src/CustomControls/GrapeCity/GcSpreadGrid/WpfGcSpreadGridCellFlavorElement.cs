/*
 * Represents a single grid cell by its row and column index and holds no cell state of its own
 * beyond those indices, the header flag and the dead flag. Geometry, visibility, focus, text and
 * selection are all obtained live from the owning grid element (parent), which forwards them to
 * the remote control. Attribute writes go back to the grid, which recognises the cell by the
 * element's flavor element and uses this cell's indices. The runtime token extends the grid's
 * handle with a fixed kind string and the two indices.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin.CustomControls.GrapeCity.GcSpreadGrid
{
    internal class WpfGcSpreadGridCellFlavorElement : FlavorElement, IZombieable, IWin32FlavorElementEquivalent
    {
        private readonly int columnIndex;
        private readonly int rowIndex;
        private readonly bool isHeader;
        private readonly Win32FlavorElement containingElement;
        private readonly WpfGcSpreadGridFlavorElement parent;
        private readonly WpfRemoteObject proxy;
        private bool isDead;

        public WpfGcSpreadGridCellFlavorElement(
            int columnIndex,
            int rowIndex,
            bool isHeader,
            WpfRemoteObject proxy,
            Win32FlavorElement containingElement,
            WpfGcSpreadGridFlavorElement parent)
            : base("wpf")
        {
            // Only proxy and containingElement are checked here; parent is stored as given.
            if (proxy == null)
                throw new ArgumentNullException(nameof(proxy));
            if (containingElement == null)
                throw new ArgumentNullException(nameof(containingElement));

            this.columnIndex = columnIndex;
            this.rowIndex = rowIndex;
            this.isHeader = isHeader;
            this.containingElement = containingElement;
            this.parent = parent;
            this.proxy = proxy;
        }

        public bool IsDead => isDead;
        public int ColumnIndex => columnIndex;
        public int RowIndex => rowIndex;
        public Win32FlavorElement Win32FlavorElement => containingElement;

        /// <summary>
        /// Validity, focus and enabled state come from the grid, so every cell of one grid reports
        /// the same values for them.
        /// </summary>
        public override bool Valid => parent.Valid;

        /// <summary>
        /// The grid takes row before column, while this constructor takes column first; the
        /// arguments are swapped back into row, column order here and in every other parent call.
        /// </summary>
        public override System.Drawing.Rectangle ElementRectangle => parent.GetCellRectangle(rowIndex, columnIndex);

        public override bool IsClientRectangle => true;

        public override bool Visible => parent.IsCellInView(rowIndex, columnIndex);

        public override bool HasFocus => parent.HasFocus;

        public override bool Enabled => parent.Enabled;

        public override bool EnsureVisible() => parent.EnsureVisible();

        public override void Focus() => parent.Focus();

        /// <summary>
        /// Names are matched case-sensitively in lowercase, and any other name yields null; text is
        /// fetched from the remote grid on each call, not cached.
        /// </summary>
        public override object GetAttributeValue(Element element, string name)
        {
            switch (name)
            {
                case "columnindex": return this.columnIndex;
                case "rowindex": return this.rowIndex;
                case "text": return parent.GetCellText(this.rowIndex, this.columnIndex);
                case "isheader": return this.isHeader;
                default: return null;
            }
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(System.Drawing.Point screenLocation, out FindRefineMode refineMode)
        {
            // A cell has no child elements, so point lookup resolves to nothing below it.
            refineMode = FindRefineMode.SearchAll;
            return null;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // No capabilities, so the cell is exposed only through its Cell role and the
            // attributes above.
            capabilities = Array.Empty<string>();
            preferredCap = null;
            role = Role.Cell;
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            // Only "select" does anything; its success flag from SelectCell is dropped and every
            // name returns null.
            switch (name)
            {
                case "select":
                    parent.SelectCell(this.rowIndex, this.columnIndex);
                    break;
            }
            return null;
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            // Passing the element lets the grid see this cell as its flavor element and apply
            // "text" or "selected" to this row and column; other names fall through to the grid's
            // apparent parent.
            parent.SetAttributeValue(element, name, value);
        }

        public void SetDead()
        {
            this.isDead = true;
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // Handle, kind string, column, row: cells of the same grid differ only in their
            // indices.
            return new object[] { 
                this.proxy.Remote.Handle.Value, 
                 "GcSpreadGridCell", 
                 this.columnIndex, 
                 this.rowIndex };
        }
    }
}
