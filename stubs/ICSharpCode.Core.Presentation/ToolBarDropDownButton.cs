// Stand-in of the IDE framework's WPF toolbar drop-down button (ICSharpCode.Core.Presentation, not served): a toolbar button of a manifest
// item that opens its drop-down menu when clicked.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ICSharpCode.Core.Presentation
{
    public class ToolBarDropDownButton : ToggleButton
    {
        public ToolBarDropDownButton(Codon codon, object caller, IList subMenu, IEnumerable<Condition> conditions)
        {
            Codon = codon;
            Caller = caller;
            Conditions = conditions;
            Content = codon["label"];
            ToolTip = codon["tooltip"];
            DropDownMenu = MenuService.CreateContextMenu(subMenu);
        }

        public Codon Codon { get; }

        public object Caller { get; }

        public IEnumerable<Condition> Conditions { get; }

        public ContextMenu DropDownMenu { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (DropDownMenu != null)
            {
                DropDownMenu.PlacementTarget = this;
                DropDownMenu.Placement = PlacementMode.Bottom;
                DropDownMenu.IsOpen = true;
            }
        }
    }
}
