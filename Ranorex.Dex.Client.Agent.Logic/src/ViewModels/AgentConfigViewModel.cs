/*
 * Backs the wizard page where the user edits the Agent name and API port. Each setter copies the
 * value into the shared WizardData only while the page is valid, and signals CanGoNextChanged when
 * validity flips.
 */
using Ranorex.Common.Validation;
using Ranorex.Dex.Client.ViewModels;
using System;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    /// <summary>
    /// Viewmodel for the second page of the first run wizard.
    /// Lets the user edit the essential launch configuration for the Agent.
    /// </summary>
    internal sealed class AgentConfigViewModel : PageViewModel, IAgentConfigViewModel
    {
        private string agentName;
        private int agentApiPort;

        public string AgentName
        {
            get => agentName;
            set
            {
                // Validity is read before and after the change, so the callback fires only on a
                // flip; for example, clearing a valid name fires it once.
                var currentCanGoNext = CanGoNext;
                SetProperty(ref agentName, value);
                var newCanGoNext = CanGoNext;
                // Invalid input stays on this view model, so WizardData keeps the last valid name.
                if (newCanGoNext)
                {
                    data.AgentName = agentName;
                }

                if (currentCanGoNext != newCanGoNext)
                {
                    CanGoNextChanged();
                }
            }
        }


        public int AgentApiPort
        {
            get => agentApiPort;
            set
            {
                var currentCanGoNext = CanGoNext;
                SetProperty(ref agentApiPort, value);
                var newCanGoNext = CanGoNext;
                if (newCanGoNext)
                {
                    data.AgentApiPort = agentApiPort;
                }

                if (currentCanGoNext != newCanGoNext)
                {
                    CanGoNextChanged();
                }
            }
        }

        private readonly WizardData data;

        public AgentConfigViewModel(WizardData data)
        {
            this.data = data.CheckNotNull(nameof(data));
            // A no-op callback is set before the setters below run, because they may invoke it.
            CanGoNextChanged = () => { };
            AgentName = data.AgentName;
            AgentApiPort = data.AgentApiPort;
        }


        /// <summary>
        /// Whitespace-only names fail; ports 1 to 65535 pass, while 0 or 65536 do not.
        /// </summary>
        public bool CanGoNext => AgentName != null && AgentName.Trim().Length > 0 &&
                                 AgentApiPort > 0 && AgentApiPort <= 65535;

        public Action CanGoNextChanged { private get; set; }
    }
}
