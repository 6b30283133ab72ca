/*
 * Glue rule that creates child elements of the WinForms core flavor for ListView controls in
 * details layout. Execute tests the source flavor element against three types, each independently.
 * A ListView control gets one item element per item and, when its element has the Table role, one
 * column element per column in display order. An item element in the Row role gets one sub-item
 * per column. A column element gets its header cell followed by one sub-item per item. Any other
 * source adds nothing.
 */
using System;
using System.Windows.Forms;
using Ranorex.Core;

using WinForms = System.Windows.Forms;

namespace Ranorex.Plugin
{
    public class WinFormsListViewDetailsRule : LineageGlueRule
    {
        public WinFormsListViewDetailsRule()
            : base("winforms_listview_details",
                   "Creates elements for .NET Core Windows Forms ListView controls in details mode.",
                   WinFormsCoreFlavor.FlavorName, WinFormsCoreFlavor.FlavorName, Action.Create)
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            // generate elements for ListView
            var lv = state.SourceFlavorElement as WinFormsCoreFlavorElement;
            if (lv != null)
            {
                // Assignability check, so controls derived from ListView are handled too.
                if (WinFormsCoreFlavorElement.IsAssignableFrom(typeof(ListView), lv.ControlType))
                {
                    var items = lv.GetListViewItemsCount();
                    for (var i = 0; i < items; i++) { state.AddElement(new WinFormsListViewItemFlavorElement(lv, i)); }


                    // Columns are only added under the Table role; without it the list view gets
                    // item elements only.
                    if (state.SourceElement.Role == Role.Table)
                    {
                        // Collection indices sorted by display position, so children follow
                        // on-screen order; if column 2 has been dragged to the front, the order is
                        // [2, 0, 1].
                        var columns = lv.GetColumnIndicesSortedByDisplayIndex();
                        foreach (var columnIndex in columns) { state.AddElement(new WinFormsListViewColumnFlavorElement(lv, columnIndex)); }
                    }
                }
            }

            // generate elements for ListViewItems
            var i2 = state.SourceFlavorElement as WinFormsListViewItemFlavorElement;
            // Sub-item elements also pass this cast because they derive from the item type, but
            // they report the Cell role, so the Row check leaves them out.
            if (i2 != null && state.SourceElement.Role == Role.Row)
            {
                var listView = i2.ListView;
                var index = i2.ItemIndex;
                var columns = listView.GetColumnIndicesSortedByDisplayIndex();
                // Each sub-item gets the Columns collection index as its SubItemIndex, listed in
                // display order.
                foreach (var columnIndex in columns) { state.AddElement(new WinFormsListViewSubItemFlavorElement(listView, index, columnIndex)); }
            }

            // generate elements for ListViewColumns
            var col = state.SourceFlavorElement as WinFormsListViewColumnFlavorElement;
            if (col != null)
            {
                var listView = col.ListView;
                var index = col.Index;
                // The header cell is added first, then one cell per item in item order, so a
                // column's children run from the header down through the rows.
                state.AddElement(new WinFormsListViewColumnHeaderCellFlavorElement(listView, index));

                var items = listView.GetListViewItemsCount();
                for (var i = 0; i < items; i++) { state.AddElement(new WinFormsListViewSubItemFlavorElement(listView, i, index)); }
            }




        }
    }
}
