/*
 * Shows test results for one agent at a time, chosen by display name from the agents that the
 * shared agent list has already created. Choosing an agent looks up its results, makes them the
 * current results and marks them as seen.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Dex.Common;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    internal sealed class ResultViewModelContainer : PageViewModel, IResultViewModelContainer, IPageViewModel, IHideManageAgentsButton
    {
        public IList<string> Agents
        {
            // Lists only containers whose agent exists, so agents that are still being created are
            // not offered.
            get { return AgentsViewModels.Select(a => a.Data.DisplayName.Value).ToList(); }
        }

        public string SelectedAgent
        {
            get { return selectedAgent; }
            set
            {
                SetProperty(ref selectedAgent, value);
                // An unknown name gives null results, and the null-conditional call then skips
                // marking.
                SelectedResults = ResultsForDisplayName(value);
                SelectedResults?.MarkAllAsSeen();
            }
        }

        public IResultsViewModel SelectedResults
        {
            get { return selectedResults; }
            private set { SetProperty(ref selectedResults, value); }
        }

        public ResultViewModelContainer(Name selectedAgent, IAgentListViewModel agents)
        {
            Title = selectedAgent.Value;
            this.agents = agents;
            // Setting the property rather than the field loads and marks the first agent's results
            // during construction.
            SelectedAgent = selectedAgent.Value;
        }

        private IResultsViewModel ResultsForDisplayName(string name)
        {
            var agent = AgentForDisplayName(name);
            return agent?.TestResults;
        }

        private IAgentViewModel AgentForDisplayName(string name)
        {
            // When several agents share a display name, the first one wins.
            return AgentsViewModels.Where(a => a.Data.DisplayName.Value == name).FirstOrDefault();
        }

        private List<IAgentViewModel> AgentsViewModels => agents.AgentContainers.Where(a => a.Agent != null).Select(c => c.Agent).ToList();

        private readonly IAgentListViewModel agents;
        private string selectedAgent;
        private IResultsViewModel selectedResults;
    }
}
