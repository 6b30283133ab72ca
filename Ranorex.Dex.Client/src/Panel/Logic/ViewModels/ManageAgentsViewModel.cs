/*
 * Backs the page where the user chooses which agent endpoints the panel uses. Agents starts from
 * the configured endpoints, DiscoveredAgents fills as AgentDiscovery reports endpoints, and
 * EnterServerUrl probes a typed address. All three go through CreateOrReuse, which hands back a
 * stored view model when it finds a match, and each entry's Added flag mirrors membership in
 * Agents. Every add or remove rewrites and saves the configured agent list. InitAsync starts a
 * first discovery after one second, while CommandDiscoverAgents starts one at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Ranorex.Dex.Client.Common;
using Ranorex.Dex.Client.Common.Mvvm;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Client.Panel.Logic.Public;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Components.Network;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using NLog;
using Ranorex.Common.Validation;
using Ranorex.Dex.Localization;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    internal sealed class ManageAgentsViewModel : ViewModel, IManageAgentsViewModel, IHideManageAgentsButton
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly DelegateCommand<IManageEndpointViewModel> commandRemove;
        private readonly DelegateCommand<IManageEndpointViewModel> commandAdd;
        private readonly DelegateCommand commandDone;
        private readonly DelegateCommand commandDiscoverAgents;
        private readonly DelegateCommand commandAddManually;

        /// <summary>
        /// Guards DiscoverAsync against overlapping runs and is raised to the view.
        /// </summary>
        private bool isDiscoveringAgents;
        private bool manuallyAlreadyAdded;

        /// <summary>
        /// Every view model CreateOrReuse has registered. It is searched for a match before a new
        /// one is added, and it is never pruned.
        /// </summary>
        private readonly List<IManageEndpointViewModel> allEndpointVm = new List<IManageEndpointViewModel>();
        private readonly IRemotePanelConfig configuration;
        private readonly IAgentNetworkUtil networkUtil;
        private readonly AgentDiscovery discovery;

        public string Title => Localization.Panel.ManageAgentsTitle;
        public event EventHandler Done;
        public EnterServerUrlViewModel EnterServerUrl { get; }


        public ICommand CommandRemove => commandRemove;
        public ICommand CommandAdd => commandAdd;
        public ICommand CommandDone => commandDone;
        public ICommand CommandDiscoverAgents => commandDiscoverAgents;
        public ICommand CommandAddManually => commandAddManually;

        public ICollection<IManageEndpointViewModel> Agents { get; }
        public ICollection<IManageEndpointViewModel> DiscoveredAgents { get; }

        public bool IsDiscoveringAgents
        {
            get => isDiscoveringAgents;
            set => SetProperty(ref isDiscoveringAgents, value);
        }

        public bool ManuallyAlreadyAdded
        {
            get => manuallyAlreadyAdded;
            set => SetProperty(ref manuallyAlreadyAdded, value);
        }

        public ManageAgentsViewModel(IAgentNetworkUtil networkUtil, IRemotePanelConfig configuration)
        {
            this.networkUtil = networkUtil.CheckNotNull(nameof(networkUtil));
            this.configuration = configuration.CheckNotNull(nameof(configuration));
            discovery = new AgentDiscovery(this.networkUtil, this.configuration);
            // Each endpoint found by discovery goes to AddToDiscovered.
            discovery.NewEndpointAction.Action = AddToDiscovered;

            EnterServerUrl = new EnterServerUrlViewModel(ProbeServer, configuration.ApiPort);
            EnterServerUrl.PropertyChanged += HandleServerUrlPropertyChanged;

            // Note the manual 'fresh' creation of VM's to load the current displayname here
            Agents = new AsyncObservableCollection<IManageEndpointViewModel>(
                configuration.ConfiguredAgents.Select(e => SetAdded(CreateOrReuse(e), true)));

            DiscoveredAgents = new AsyncObservableCollection<IManageEndpointViewModel>();

            commandRemove = new DelegateCommand<IManageEndpointViewModel>(RemoveFromActive);
            commandAdd = new DelegateCommand<IManageEndpointViewModel>(AddDiscoveredToActive);
            commandDone = new DelegateCommand(() => Done?.Invoke(this, EventArgs.Empty));
            commandDiscoverAgents = new DelegateCommand(async () => await DiscoverAsync());
            // Enabled only while the entry box holds a validated endpoint;
            // HandleServerUrlPropertyChanged re-raises CanExecuteChanged when that changes.
            commandAddManually = new DelegateCommand(AddManuallyToActive, () => EnterServerUrl.ValidManualInfo.HasValue);
        }


        /// <summary>
        /// Failures of that run are logged, not thrown.
        /// </summary>
        public Task InitAsync()
        {
            return DiscoverDelayedAsync();
        }

        /// <summary>
        /// The two property names differ, so at most one branch runs. A new validated endpoint
        /// re-evaluates the command and the duplicate flag, and a new probe status hides the
        /// duplicate warning.
        /// </summary>
        private void HandleServerUrlPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(EnterServerUrl.ValidManualInfo))
            {
                commandAddManually.RaiseCanExecuteChanged();
                CheckManuallyAlreadyAdded();
            }
            if (e.PropertyName == nameof(EnterServerUrl.ServerProbeStatus))
            {
                ManuallyAlreadyAdded = false;
            }
        }

        private async Task DiscoverDelayedAsync()
        {
            await Task.Delay(1000);
            await DiscoverAsync();
        }

        private async Task DiscoverAsync()
        {
            if (IsDiscoveringAgents)
            {
                // As discovery runs repeatedly, this might actually happen.
                return;
            }

            // The flag is cleared in finally, so a failed run cannot block later ones; exceptions
            // are logged as warnings and not rethrown.
            try
            {
                IsDiscoveringAgents = true;
                await discovery.DiscoverAsync();
            }
            catch (Exception ex)
            {
                logger.Warn(ex, "Failed to discover agents");
            }
            finally
            {
                IsDiscoveringAgents = false;
            }
        }

        /// <summary>
        /// An entry already in DiscoveredAgents is ignored; a new one is marked Added if it is
        /// already in Agents.
        /// </summary>
        private void AddToDiscovered(NetworkEndpointInfo i)
        {
            var vm = CreateOrReuse(i);
            if (DiscoveredAgents.Contains(vm)) return;

            DiscoveredAgents.Add(vm);
            SetAdded(vm, Agents.Contains(vm));
        }

        /// <summary>
        /// Throws when the entry is already active, so callers must check Agents first, as
        /// AddManuallyToActive does.
        /// </summary>
        private void AddDiscoveredToActive(IManageEndpointViewModel vm)
        {
            vm.CheckNotNull(nameof(vm));
            if (Agents.Contains(vm))
            {
                throw new InvalidOperationException("Agent already in use.");
            }

            AddToAgents(vm);
            // Refresh agents
            DeploymentCommands.CommandRefresh.Execute();
        }

        /// <summary>
        /// Runs only with a validated endpoint, which CanExecute requires. An endpoint that is
        /// already active is not re-added; instead ManuallyAlreadyAdded is set and the input is
        /// kept.
        /// </summary>
        private void AddManuallyToActive()
        {
            var vm = CreateOrReuse(EnterServerUrl.ValidManualInfo.Value);

            if (!Agents.Contains(vm))
            {
                AddDiscoveredToActive(vm);
                EnterServerUrl.Clear();
            }
            else
            {
                ManuallyAlreadyAdded = true;
            }
        }

        private void RemoveFromActive(IManageEndpointViewModel vm)
        {
            Agents.Remove(vm);
            SetAdded(vm, false);
            CheckManuallyAlreadyAdded();
            Save();
        }

        /// <summary>
        /// Within this class, Agents changes after construction only here and in RemoveFromActive.
        /// Both keep Added, the duplicate flag and the saved configuration in step with the list.
        /// </summary>
        private void AddToAgents(IManageEndpointViewModel vm)
        {
            Agents.Add(vm);
            SetAdded(vm, true);
            CheckManuallyAlreadyAdded();
            Save();
        }

        /// <summary>
        /// Builds a fresh view model, then looks for a matching registered one. On a match it
        /// copies the fresh display name onto the stored endpoint and returns the stored view
        /// model; otherwise it registers and returns the new one.
        /// </summary>
        private IManageEndpointViewModel CreateOrReuse(NetworkEndpointInfo i)
        {
            var vm = new ManageEndpointViewModel(i);

            // On new view-model creation we're loosing the already assigned DisplayName here, which we don't want
            var sameVm = allEndpointVm.FirstOrDefault(v => v == vm);
            if (sameVm != null)
            {
                sameVm.Endpoint.DisplayName = vm.Endpoint.DisplayName;
                return sameVm;
            }

            allEndpointVm.Add(vm);
            return vm;
        }

        private IManageEndpointViewModel SetAdded(IManageEndpointViewModel vm, bool value)
        {
            vm.Added = value;
            // we have to update the item in the collections, since the list items do not observe the added property.
            OnPropertyChanged(nameof(Agents));
            OnPropertyChanged(nameof(DiscoveredAgents));
            return vm;
        }

        private async Task<Opt<NetworkEndpointInfo>> ProbeServer(Uri uri, CancellationToken token)
        {
            // Both settings are process-wide, not limited to this probe.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            ServicePointManager.Expect100Continue = true;

            // try https first and fall back to http
            var edu = new UriBuilder(uri) { Scheme = "https" };
            var opt = await networkUtil.ValidateAgentEndpointAsync(edu.Uri);

            if (!opt.HasValue)
            {
                edu.Scheme = "http";
                opt = await networkUtil.ValidateAgentEndpointAsync(edu.Uri);
            }

            // The token reaches neither validation call, so it is checked only here; a cancelled
            // probe yields None even if an agent answered.
            if (!opt.HasValue || token.IsCancellationRequested) return Opt<NetworkEndpointInfo>.None;

            return edu.Uri.ToNetworkEndpointInfo(opt).ToOpt();
        }

        /// <summary>
        /// Mutates the configuration's list in place, in Agents order, before persisting it.
        /// </summary>
        private void Save()
        {
            var newAgents = Agents.Select(vm => vm.Endpoint);
            configuration.ConfiguredAgents.Clear();
            configuration.ConfiguredAgents.AddAll(newAgents);
            configuration.Save();
        }

        /// <summary>
        /// Leaves the flag unchanged while there is no validated endpoint; CreateOrReuse may
        /// register the entered endpoint as a side effect.
        /// </summary>
        private void CheckManuallyAlreadyAdded()
        {
            EnterServerUrl.ValidManualInfo.Map(v =>
            {
                var vm = CreateOrReuse(EnterServerUrl.ValidManualInfo.Value);
                ManuallyAlreadyAdded = Agents.Contains(vm);
            });
        }
    }
}
