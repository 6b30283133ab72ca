/*
 * Replaces a Windows Forms element with a PosListBox-specific element when its control's full type
 * name matches one of two fixed names. The children rule works only on these specific elements, so
 * it can expand them into items and cells only after this rule has replaced them.
 */
using System;
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using Ranorex.Plugin.Win32;
using Ranorex.Plugin.WinForms;

namespace Ranorex.Plugin.CustomControls.PosListBox
{
    public class WinFormsPosLixBoxRule : LineageGlueRule
    {
        public WinFormsPosLixBoxRule()
            : base("pos_winforms", "Replaces native window elements with .NET Windows Forms elements.", WinFormsFlavor.name, WinFormsFlavor.name, Action.replace, new string[] { "winforms" }, new string[0])
        {
        }

        public override void Execute(GlueRuleExecutionState state)
        {
            var sourceWinFormsFlavorElement = state.SourceFlavorElement as WinFormsFlavorElement;
            if (sourceWinFormsFlavorElement != null)
            {
                // The names are compared exactly, case included, so a subclass or a type in
                // another namespace does not match.
                if (sourceWinFormsFlavorElement.ControlType.FullName == "QUAVORIX.FrontEnd.UserInterface.Controls.PosListBox" ||
                    sourceWinFormsFlavorElement.ControlType.FullName == "PosListBoxTest.PosListBox")
                {
                    // This keeps an element that is already a PosListBox element from being
                    // wrapped a second time.
                    if (!(state.SourceFlavorElement is WinFormsPosListBoxFlavorElement))
                        state.AddElement(new WinFormsPosListBoxFlavorElement(sourceWinFormsFlavorElement));
                }
            }
        }
    }
}
