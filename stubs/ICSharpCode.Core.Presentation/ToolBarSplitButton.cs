// Stand-in of the IDE framework's WPF toolbar split button (ICSharpCode.Core.Presentation, not served): a toolbar button
// of a manifest item; a click runs the item's command (its class, built by the add-in tree), the drop-down menu opens
// on the button's context menu.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ICSharpCode.Core.Presentation
{
    public class ToolBarSplitButton : Button
    {
        readonly Codon codon;
        readonly object caller;

        public ToolBarSplitButton(Codon codon, object caller, IList subMenu, IEnumerable<Condition> conditions)
        {
            this.codon = codon;
            this.caller = caller;
            Content = codon["label"];
            ToolTip = codon["tooltip"];
            DropDownMenu = MenuService.CreateContextMenu(subMenu);
        }

        public ContextMenu DropDownMenu
        {
            get => ContextMenu;
            set => ContextMenu = value;
        }

        protected override void OnClick()
        {
            base.OnClick();
            (codon.BuildItem(caller) as ICommand)?.Run();
        }
    }
}
