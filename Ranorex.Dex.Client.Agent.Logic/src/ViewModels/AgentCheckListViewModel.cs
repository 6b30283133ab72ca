using Ranorex.Common.Validation;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Components;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Localization;
using System;
using System.Collections.Generic;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    /// <summary>
    /// Viewmodel for the third page of the first run wizard.
    /// Displays a checklist for steps that may be necessary after the Agent is up and running.
    /// </summary>
    internal sealed class AgentCheckListViewModel : PageViewModel, IAgentCheckListViewModel
    {
        public List<string> ChecklistEntries { get; } = new List<string>
        {
            FirstRunWizard.CheckListEntriesText1of5,
            FirstRunWizard.CheckListEntriesText2of5,
            FirstRunWizard.CheckListEntriesText3of5,
            FirstRunWizard.CheckListEntriesText4of5
        };

        public AgentCheckListViewModel(IAgentConfig config)
        {
            config.CheckNotNull(nameof(config));
            // The fifth entry shows the inbound ports. For example, with API port 8081, a
            // discovery port of 50000 and a range of 10, the text would get 8081, 50000 and 50010.
            ChecklistEntries.Add(string.Format(FirstRunWizard.CheckListEntriesInboundConnectionsText3A, config.ApiPort.Value, config.DiscoveryPort.Value, config.DiscoveryPort.Value + NetworkConstants.DiscoveryPortRange));
        }

        public bool CanGoNext => true;

        /// <summary>
        /// Always true, so there is nothing to report; the setter ignores the callback.
        /// </summary>
        public Action CanGoNextChanged
        {
            set { }
        }
    }
}
