using System;
using Ranorex.Core;
using Ranorex.Plugin.WinForms;

namespace Ranorex.Plugin.CustomControls.PosListBox.Rules
{
    /// <summary>
    /// WinForms specific glue rule, deriving the elements of type PosListBox.
    /// </summary>
    public class WinFormsPosLixBoxRule : LineageGlueRule
    {
        /// <summary>
        /// Constructor intializing LineageGlueRule class.
        /// </summary>
        public WinFormsPosLixBoxRule()
          : base("pos_winforms", "Replaces native window elements with .NET Windows Forms elements.", WinFormsFlavor.name, WinFormsFlavor.name, Action.Replace, new string[] { "winforms" }, new string[0])
        {
        }

        /// <summary>
        /// Implementation of the Lineage GlueRule, replacing PosListBox controls
        /// with the flavor element WinFormsPosListBoxFlavorElement.
        /// </summary>
        /// <param name="state">Execution state containing all required information to execute the glue rule</param>
        public override void Execute(GlueRuleExecutionState state)
        {
            // check if its a wfe, for which this rule is valid
            WinFormsFlavorElement wfe = state.SourceFlavorElement as WinFormsFlavorElement;

            if(wfe != null)
            {
                // Only these two exact full type names are matched; subclasses or other namespaces
                // of the control are not picked up.
                if(wfe.ControlType.FullName == "QUAVORIX.FrontEnd.UserInterface.Controls.PosListBox" || wfe.ControlType.FullName == "PosListBoxTest.PosListBox")
                {
                    // could already be created by a like up rule with another control type
                    if(!(state.SourceFlavorElement is WinFormsPosListBoxFlavorElement))
                    {
                        WinFormsPosListBoxFlavorElement likeSetFlavorElement = new WinFormsPosListBoxFlavorElement(wfe);
                        state.AddElement(likeSetFlavorElement);
                    }
                }
            }
        }
    }


}
