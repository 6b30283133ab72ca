/*
 * Carries the Agent name and API port between wizard pages; a new instance starts with a
 * placeholder name and the default API port.
 */
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Components;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public class WizardData
    {
        public WizardData()
        {
            AgentName = "MyAgent";
            AgentApiPort = NetworkConstants.DefaultApiPort.Value;
        }

        public string AgentName { get; set; }
        public int AgentApiPort { get; set; }
    }
}
