/*
 * Top-level navigation for the remote panel, choosing between welcome, agent list, manage-agents,
 * download-agent and results pages. The title-only constructor shows an error page and nothing
 * else. The full constructor builds the commands, exposes them through DeploymentCommands, creates
 * the agent list and then picks the initial page. Page switches clear the navigation stack or push
 * with RemoveAll, so navigation replaces the current page instead of stacking.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Ranorex.Common.Validation;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Components.Network;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels {
	sealed class RemotePanelViewModel : PageNavigationViewModel, IRemotePanelViewModel, IDisposable {
		public ICommand CommandRefresh { get { return commandRefresh; } }
		public ICommand CommandAddAgent { get { return commandAddAgent; } }
		public ICommand CommandDownloadAgent { get { return commandDownloadAgent; } }
		public ICommand CommandOpenResults { get { return commandOpenResults; } }

		internal RemotePanelViewModel(string title) {
			Push(new ErrorViewModel(title), ViewPopMode.RemoveAll);
		}

		internal RemotePanelViewModel(Func<Uri, Task<IAgentViewModel>> asyncAgentViewModelCreator, 
									  IIDEService ideService) {
			config = ideService.UIConfig.CheckNotNull(nameof(config));
			asyncAgentViewModelCreator.CheckNotNull(nameof(asyncAgentViewModelCreator));

			commandAddAgent = new DelegateCommand(ManageAgents);
			commandDownloadAgent = new DelegateCommand(DownloadAgent);
			commandOpenResults = new DelegateCommand<IAgentViewModel>(OpenResults);
			
			// The same command instances are exposed through DeploymentCommands, so invoking them
			// there drives this view model's navigation.
			DeploymentCommands.CommandAddAgent = commandAddAgent;
			DeploymentCommands.CommandDownloadAgent = commandDownloadAgent;
			DeploymentCommands.CommandOpenResults = commandOpenResults;
			DeploymentCommands.CommandNavigateToPage = CommandNavigateToPage;

			agents = new AgentListViewModel(asyncAgentViewModelCreator, ideService);
			
			// The navigation delegates are assigned before ShowInitialPage so they are ready as
			// soon as the first page is shown.
			NavigateToHome = ShowAgentList;
			NavigateToManageAgents = ManageAgents;
			ShowInitialPage();
		}

		/// <summary>
		/// This checks configured agents, but ShowAgentList also falls back to the welcome page
		/// when the agent list holds no containers.
		/// </summary>
		void ShowInitialPage() {
			if (config.ConfiguredAgents.Count > 0) {
				ShowAgentList();
			} else {
				ShowWelcome();
			}
		}

		/// <summary>
		/// The early return prevents rebuilding the page when it is already shown. A network
		/// utility is built from the configured user-ID format and ports, and the page's Done event
		/// returns to the agent list.
		/// </summary>
		void ManageAgents() {
			if (CurrentPage is ManageAgentsViewModel)
				return;

			ClearNavigationStack();
			var networkAccess = ApiFactory.Create(new UserId(BaseServices.Network, config.UserIdFormat)).CreateNetworkUtil(config.ApiPort, config.DiscoveryPort);
			var vm = new ManageAgentsViewModel(networkAccess, config);
			vm.Done += (s, e) => ShowAgentList();
			Push(vm, ViewPopMode.RemoveAll);
		}

		void DownloadAgent() {
			if (CurrentPage is DownloadAgentViewModel)
				return;

			ClearNavigationStack();
			var vm = new DownloadAgentViewModel();
			Push(vm, ViewPopMode.RemoveAll);
		}

		void ShowAgentList() {
			if (agents.AgentContainers.Count == 0) {
				ShowWelcome();
				return;
			}

			// The same agents instance is pushed each time rather than a new one, and only when it
			// is not already current.
			if (!(CurrentPage is AgentListViewModel)) {
				ClearNavigationStack();
				Push(agents);
			}
		}

		/// <summary>
		/// If navigation leaves no pages, the welcome page is pushed so the panel never shows an
		/// empty stack.
		/// </summary>
		protected override void OnNavigated() {
			if (Pages.Count() <= 0)
				ShowWelcome();

			base.OnNavigated();
		}

		void ShowWelcome() {
			Push(new WelcomeViewModel(), ViewPopMode.RemoveAll);
		}

		/// <summary>
		/// The results page receives the agent's display name together with the whole agent list.
		/// </summary>
		void OpenResults(IAgentViewModel avm) {
			var resultContainer = new ResultViewModelContainer(avm.Data.DisplayName, agents);
			Push(resultContainer, ViewPopMode.RemoveAll);
		}

		/// <summary>
		/// The null-conditional is needed because the title-only constructor never assigns agents.
		/// </summary>
		public void Dispose() {
			agents?.Dispose();
		}

		readonly IRemotePanelConfig config;
		readonly IAgentListViewModel agents;

		readonly DelegateCommand commandRefresh;
		readonly DelegateCommand commandAddAgent;
		readonly DelegateCommand commandDownloadAgent;
		readonly DelegateCommand<IAgentViewModel> commandOpenResults;
	}
}
