using System;
using System.Linq;
using Ranorex.Core;

namespace Ranorex.Plugin.CustomControls.PosListBox.Rules
{
    /// <summary>
    /// WinForms specific glue rule, connecting the PosListBox children items to the parent.
    /// </summary>
    public class WinFormsPosLixBoxChildrenRule : LineageGlueRule
    {
        /// <summary>
        /// Constructor intializing LineageGlueRule class.
        /// </summary>
        public WinFormsPosLixBoxChildrenRule()
          : base("pos_winforms_child", "Creates PosListBox children", WinFormsFlavor.name, WinFormsFlavor.name, Action.Create, new string[] { "winforms" }, new string[0])
        {
        }

        /// <summary>
        /// Implementation of the Lineage GlueRule, creating the children items for custom PosListBoxes 
        /// </summary>
        /// <param name="state">Execution state containing all required information to execute the glue rule</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            // check if it is a wfe, for which this rule applies
            WinFormsPosListBoxFlavorElement gridFlavorElement = state.SourceFlavorElement as WinFormsPosListBoxFlavorElement;

            // A list box gets one child item per index from 0 to GetItemsCount() - 1; a count of
            // zero or less adds none.
            if(gridFlavorElement != null)
            {
                int itemsCount = gridFlavorElement.GetItemsCount();
                for(int i = 0; i < itemsCount; i++)
                {
                    state.AddElement(new WinFormsPosListBoxItemFlavorElement(gridFlavorElement, i));
                }

                return;
            }

            WinFormsPosListBoxItemFlavorElement listBoxItemFlavorElement =
                state.SourceFlavorElement as WinFormsPosListBoxItemFlavorElement;

            // Items get cell children the same way, so the tree runs list box, then item, then
            // cell.
            if(listBoxItemFlavorElement != null)
            {
                int itemCellsCount = listBoxItemFlavorElement.GetCellsCount();
                for(int i = 0; i < itemCellsCount; i++)
                {
                    state.AddElement(new WinFormsPosListBoxItemCellFlavorElement(listBoxItemFlavorElement, i));

                }

                // Any other source element gets no children from this rule.
                return;
            }
        }
    }

}
