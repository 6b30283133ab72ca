/*
 * Represents one ListView cell, an item index plus a column index, by reusing the item element,
 * whose IndexStore already carries SubItemIndex. As a result, proxy calls for rectangle,
 * visibility, text, image and selection target the cell. It replaces role, validity, cell-position
 * attributes and runtime tokens, and passes all other attribute names to the item's handling.
 */
using System;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    public class WinFormsListViewSubItemFlavorElement : WinFormsListViewItemFlavorElement
    {
        public WinFormsListViewSubItemFlavorElement(WinFormsCoreFlavorElement listView, int itemIndex, int subItemIndex) :
            this(listView, itemIndex, subItemIndex, WinFormsCoreFlavor.FlavorName)
        {

        }

        public WinFormsListViewSubItemFlavorElement(WinFormsCoreFlavorElement listView, int itemIndex, int subItemIndex, string flavorName) : 
            base(listView, itemIndex, flavorName)
        {
            SubItemIndex = subItemIndex;
        }

        /// <summary>
        /// An index into the Columns collection, as the glue rule passes it; columnindex converts
        /// it to display position.
        /// </summary>
        public int SubItemIndex { get; }

        public override bool Valid
        {
            // A cell needs both its column and its item to exist; with 4 columns, SubItemIndex 4
            // is invalid whatever the row.
            get { return SubItemIndex < ListView.GetListViewColumnsCount() && base.Valid; }
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Cell;
            // No capabilities, so the inherited "checked" lookup returns null for cells.
            capabilities = new string[0];
            preferredCap = null;
        }

        public override object GetAttributeValue(Element element, string name)
        {
            switch (name)
            {
                case "columnindex":
                    // Display position of the cell's column, matching the header cell's
                    // columnindex for the same column.
                    return ListView.GetColumnDisplayIndex(SubItemIndex);
                case "rowindex":
                    return ItemIndex;
                case "isheader":
                    // False here and true on header cells, which separates body cells from headers
                    // in the same column.
                    return false;
            }

            return base.GetAttributeValue(element, name);
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // The result is [list view tokens..., ItemIndex, "ListViewItem", SubItemIndex].
            var values = base.GetRuntimeTokenValues();
            Array.Resize(ref values, values.Length + 1);
            values[values.Length - 1] = SubItemIndex;
            return values;
        }
    }
}
