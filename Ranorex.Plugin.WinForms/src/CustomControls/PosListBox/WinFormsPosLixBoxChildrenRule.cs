/*
 * Glue rule that builds the children below a PosListBox element: a list box element gets one child
 * element per item, and an item element gets one child element per cell. Each child is created
 * with its parent element and a zero-based index. Elements of any other type get no children.
 */
using System;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Core.Imaging;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using Ranorex.Plugin.WinForms;

namespace Ranorex.Plugin.CustomControls.PosListBox
{
    public class WinFormsPosLixBoxChildrenRule : LineageGlueRule
    {
        public WinFormsPosLixBoxChildrenRule()
            : base("pos_winforms_child", "Creates PosListBox children", WinFormsFlavor.name, WinFormsFlavor.name, Action.glue, new string[] { "winforms" }, new string[0])
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            var sourceWinFormsFlavorElement = state.SourceFlavorElement as WinFormsPosListBoxFlavorElement;

            if (sourceWinFormsFlavorElement != null) {
                var itemsCount = sourceWinFormsFlavorElement.GetItemsCount();
                // Indexes run from 0 to count minus 1, so a count of zero or less adds no
                // children.
                for (int i = 0; i < itemsCount; i++) {
                    state.AddElement(new WinFormsPosListBoxItemFlavorElement(sourceWinFormsFlavorElement, i));
                }
            } else {
                // This branch runs only when the source is not a list box element, so an element
                // is never expanded both as a list and as an item.
                var itemElement = state.SourceFlavorElement as WinFormsPosListBoxItemFlavorElement;
                if (itemElement != null) {
                    var cellsCount = itemElement.GetCellsCount();
                    for (int i = 0; i < cellsCount; i++) {
                        state.AddElement(new WinFormsPosListBoxItemCellFlavorElement(itemElement, i));
                    }
                }
            }
        }
    }
}
