/*
 * A config page in the wizard that edits the agent name and its API port number.
 */
using Ranorex.Dex.Client.ViewModels;
namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface IAgentConfigViewModel : ICanGoNext
    {
        string AgentName { get; set; }
        int AgentApiPort { get; set; }
    }
}
