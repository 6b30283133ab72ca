/*
 * Options page with one checkbox that turns the assistant on or off. Loading shows the stored
 * value; when policy forbids the assistant, it locks the checkbox and shows the admin message as
 * its tooltip. Saving passes the old and new values to the decision helper, which asks for
 * confirmation and resets the session before switching the assistant off.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using RexAssistant.Core.Resources;
using RexAssistant.Core.Services;
using RexAssistant.Core.Settings;
using System.Windows.Controls;

namespace RexAssistant.Core.OptionPanels
{
    public partial class EllaRaAssistantOptionsPanel : OptionPanel
    {
        public EllaRaAssistantOptionsPanel()
        {
            InitializeComponent();
            enabledCheckBox.Content = ResourceMessages.OptionsPanel_EnabledCheckboxLabel;
        }

        public override void LoadOptions()
        {
            base.LoadOptions();
            enabledCheckBox.IsChecked = RexAssistantSettings.Enabled;

            var policyAllows = RexAssistantPolicy.IsEnabledByPolicy;
            enabledCheckBox.IsEnabled = policyAllows;
            enabledCheckBox.ToolTip = policyAllows ? null : ResourceMessages.Policy_AssistantDisabledByAdmin;
            // WPF hides tooltips on disabled controls by default; this lets the policy message
            // appear while the checkbox is locked.
            ToolTipService.SetShowOnDisabled(enabledCheckBox, !policyAllows);
        }

        public override bool SaveOptions()
        {
            var accepted = EllaRaAssistantOptionsPanelDecision.Apply(
                newValue: enabledCheckBox.IsChecked == true,
                currentValue: RexAssistantSettings.Enabled,
                confirmDisable: () => MessageService.AskQuestion(ResourceMessages.OptionsPanel_SessionLossWarning),
                teardown: RexAssistantSessionReset.Execute,
                persist: value => RexAssistantSettings.Enabled = value);

            // False only when the user declined switching the assistant off; nothing was stored,
            // so the box is re-checked to match the saved value.
            if (!accepted)
                enabledCheckBox.IsChecked = true;

            return true;
        }
    }
}
