/*
 * Keeps the agents page in sync with the configured agent endpoints and the IDE's test projects,
 * and with the user's project and run-configuration choice. Agent containers are added and removed
 * from the config, kept sorted by display name and shown through a filterable collection view.
 * Projects are copied from the IDE service and then re-selected by name. Any change of project or
 * configuration publishes ProjectAndConfigurationSelectedEvent. The instance subscribes to config
 * changes, IDE environment changes and each container's PropertyChanged, and Dispose releases all
 * three.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

using Ranorex.Common.Extensions;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Client.ViewModels;
using Ranorex.Dex.Common;
using Ranorex.Dex.Client.Panel.Logic.Internal.Events;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Localization;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Common.Prism;
using System.Collections.ObjectModel;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    internal class AgentListViewModel : ViewModel, IAgentListViewModel, IHideHomeButton, IPageViewModel, IDisposable, IObserver<ConfigChange>
    {
        public string ViewFilter
        {
            get { return viewFilter; }
            set
            {
                // Refresh re-runs HandleCollectionFilter over every container, so the view follows
                // the new text at once.
                SetProperty(ref viewFilter, value);
                agentsViewSource.View.Refresh();
            }
        }

        public ObservableCollection<TestProjectInfo> Projects
        {
            get { return projects; }
            set { SetProperty(ref projects, value); }
        }

        public Opt<TestProjectInfo> SelectedProject
        {
            get { return selectedProject; }
            set
            {
                // The change must be measured before SetProperty stores the value, because
                // afterwards old and new are always equal.
                var changed = selectedProject != value;

                SetProperty(ref selectedProject, value);

                // Only a real project change resets the configuration to the project's default,
                // while the event below is published on every assignment.
                if (changed)
                {
                    SelectDefaultConfig();
                }

                RaiseProjectOrConfigurationChangedEvent();
            }
        }

        public Opt<RunConfigInfo> SelectedConfig
        {
            get { return selectedConfig; }
            set
            {
                SetProperty(ref selectedConfig, value);
                RaiseProjectOrConfigurationChangedEvent();
            }
        }

        public string Title
        {
            get { return Ranorex.Dex.Localization.Panel.AgentsTitle; }
        }

        public ICollection<IAgentContainerViewModel> AgentContainers
        {
            get { return agents; }
            set
            {
                SetProperty(ref agents, value);
                // Replacing the source gives agentsViewSource a new View, so bindings to
                // AgentsCollectionView must be told to read it again.
                agentsViewSource.Source = value;
                OnPropertyChanged(nameof(AgentsCollectionView));
            }
        }

        public ICollectionView AgentsCollectionView
        {
            get { return agentsViewSource.View; }
        }

        public AgentListViewModel(Func<Uri, Task<IAgentViewModel>> asyncAgentViewModelCreator, IIDEService ideService)
        {
            this.asyncAgentViewModelCreator = asyncAgentViewModelCreator.CheckNotNull(nameof(asyncAgentViewModelCreator));
            this.ideService = ideService;
            config = ideService.UIConfig.CheckNotNull(nameof(config));

            // Projects must exist before UpdateProjects clears and refills it.
            Projects = new ObservableCollection<TestProjectInfo>();
            configSubscription = config.Subscribe(this);

            // This assignment already publishes ProjectAndConfigurationSelectedEvent with no
            // project.
            SelectedProject = Opt<TestProjectInfo>.None;
            this.ideService.EnvironmentChanged += EnvironmentChangedEventHandler;

            UpdateAgents();
            UpdateProjects();

            agentsViewSource.Filter += HandleCollectionFilter;
        }

        private void HandleCollectionFilter(object sender, FilterEventArgs e)
        {
            // A blank or whitespace filter shows every item. Otherwise the match is a
            // case-insensitive substring test against the agent's metadata values and display
            // name. A container whose Agent is still null yields an empty string and is hidden
            // while any filter is set.
            if (string.IsNullOrWhiteSpace(ViewFilter))
            {
                e.Accepted = true;
            }
            else if (e.Item is IAgentContainerViewModel container)
            {
                var filterInvariantCase = ViewFilter.ToUpperInvariant();
                var containerValues = GetAttributeValuesFromAgent(container.Agent);

                e.Accepted = containerValues.ToUpperInvariant().Contains(filterInvariantCase);
            }
        }

        private string GetAttributeValuesFromAgent(IAgentViewModel agent)
        {
            if (agent == null)
            {
                return string.Empty;
            }

            // The metadata is copied into a new dictionary, so adding the DisplayName entry leaves
            // the agent's own data untouched; ToValueString then joins the entries with ';'.
            var items = new Dictionary<string, string>(agent?.Data.Metadata)
            {
                {"DisplayName", agent?.Data.DisplayName.Value}
            };

            return items.ToValueString(";");
        }

        private void EnvironmentChangedEventHandler(object sender, EventArgs e)
        {
            UpdateProjects();
        }

        private void UpdateProjects()
        {
            // Nothing is rebuilt when the IDE has no project list or when it matches the shown
            // list, so the selection is not reset needlessly.
            if (ideService.Projects == null || !IIdeServiceProjectsChanged())
            {
                return;
            }

            // The selection is captured first because the refilled list holds new copies, and the
            // old choice can only be found again by name.
            var selectedProject = SelectedProject;
            var selectedConfig = SelectedConfig;

            projects.Clear();
            // Copies keep ConfigToRun writes off the IDE's own objects. Projects without a test
            // suite file sort first (false before true), then by ProjectName.
            projects.AddRange(Copy(ideService.Projects).OrderBy(p => p.TestSuiteFileName.HasValue).ThenBy(p => p.ProjectName));

            if (selectedProject.HasValue)
            {
                SelectByName(selectedProject.Value.Name, selectedConfig.HasValue ? selectedConfig.Value.Name : null);
                SelectByName(selectedProject.Value.Name, ValueOrDefault(selectedConfig, v => v.Name, null));
            }
            else
            {
                SelectDefaultProject();
            }
        }

        private void SelectDefaultProject()
        {
            // Picks the first project flagged IsDefault, or none if no project has that flag.
            SelectedProject = Projects.FirstOrDefault(p => p.IsDefault).ToOpt();
            SelectDefaultConfig();
        }

        private void SelectDefaultConfig()
        {
            SelectedConfig = SelectedProject.HasValue ? SelectedProject.Value.RunConfigs.FirstOrDefault(r => r.IsDefault).ToOpt() : Opt<RunConfigInfo>.None;
        }

        private void SelectDefaultConfigIfNoValidSelected()
        {
            if (!HasValidSelectedConfig())
            {
                SelectDefaultConfig();
            }
        }

        private void SelectByName(string pName, string rcName)
        {
            // When the project is gone, SelectedProject becomes None and the check below clears
            // the configuration. When only the configuration is gone, the project's default is
            // used instead.
            SelectedProject = Projects.Where(x => x.Name == pName).FirstOrDefault().ToOpt();
            if (SelectedProject.HasValue)
            {
                SelectedConfig = SelectedProject.Value.RunConfigs.Where(x => x.Name == rcName).FirstOrDefault().ToOpt();
            }
            SelectDefaultConfigIfNoValidSelected();
        }

        private bool HasValidSelectedConfig()
        {
            // Validity is decided by name, so a configuration object from an earlier copy still
            // counts if its project still has a run config with that name.
            return SelectedProject.HasValue && SelectedConfig.HasValue && SelectedProject.Value.RunConfigs.Any(r => r.Name == SelectedConfig.Value.Name);
        }

        private bool IIdeServiceProjectsChanged()
        {
            // A different count means a change. Otherwise projects are compared index by index on
            // name, executable, run-config sequence and optimizations.
            if (ideService.Projects.Count != Projects.Count)
            {
                return true;
            }

            for (var i = 0; i < Projects.Count; i++)
            {
                if (Projects[i].Name != ideService.Projects[i].Name
                    || Projects[i].ProjectExecutable != ideService.Projects[i].ProjectExecutable
                    || !Projects[i].RunConfigs.SequenceEqual(ideService.Projects[i].RunConfigs)
                    || Projects[i].Optimizations != ideService.Projects[i].Optimizations)
                {
                    return true;
                }
            }

            return false;
        }

        private void RaiseProjectOrConfigurationChangedEvent()
        {
            if (selectedProject.HasValue)
            {
                // The chosen configuration's name is stored on the selected project, or an empty
                // string when none is chosen, before the project is published.
                selectedProject.Value.ConfigToRun = ValueOrDefault(selectedConfig, v => v.Name, string.Empty);
            }

            GlobalEventAggregator.Instance.GetEvent<ProjectAndConfigurationSelectedEvent>().Publish(SelectedProject);
        }

        private void UpdateAgents()
        {
            // The HashSet drops duplicate endpoints. Missing containers are then added and stale
            // ones removed, and the result is replaced by a list sorted by DisplayName so the view
            // is rebound.
            var all = new HashSet<NetworkEndpointInfo>(config.ConfiguredAgents);
            EnsureAllAgentsAreInList(all);
            RemoveAllAgentsNotInList(all);
            AgentContainers = agents.OrderBy(o => o.DisplayName).ToList();
        }

        private void RemoveAllAgentsNotInList(HashSet<NetworkEndpointInfo> all)
        {
            // URIs are compared in lower case, so endpoints that differ only in letter case count
            // as the same agent.
            var uris = all.Select(a => a.Location.ToString().ToLowerInvariant());
            var toRemove = agents.Where(a => !uris.Contains(a.ConnectionUri.ToLowerInvariant()));
            // ToList materialises the lazy query before removal, because enumerating agents while
            // removing from it would fail.
            RemoveAgentContainers(toRemove.ToList());
        }

        private void RemoveAgentContainers(List<IAgentContainerViewModel> containers)
        {
            containers.ForEach(c =>
            {
                AgentContainers.Remove(c);
                if (c.Agent != null)
                {
                    ((AgentContainerViewModel) c).PropertyChanged -= AgentDataChanged;
                    c.Agent.Dispose();
                }
            });
        }

        private void EnsureAllAgentsAreInList(HashSet<NetworkEndpointInfo> all)
        {
            all.ToList().ForEach(ai => { AddAgentContainerIfNotExists(ai); });
        }

        private void AddAgentContainerIfNotExists(NetworkEndpointInfo ai)
        {
            var loc = ai.Location;
            if (AgentDoesNotExist(ai))
            {
                var avm = new AgentContainerViewModel(asyncAgentViewModelCreator, loc);
                // Subscribing lets a later DisplayName change re-sort the list through
                // AgentDataChanged.
                avm.PropertyChanged += AgentDataChanged;
                agents.Add(avm);
            }
        }

        private void AgentDataChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IAgentContainerViewModel.DisplayName))
            {
                UpdateAgents();
            }
        }

        private bool AgentDoesNotExist(NetworkEndpointInfo ai)
        {
            return !agents.Any(a => a.ConnectionUri.ToLowerInvariant() == ai.Location.ToString().ToLowerInvariant());
        }

        private IEnumerable<TestProjectInfo> Copy(List<TestProjectInfo> projects)
        {
            return projects.Select(p => p.Copy());
        }

        /// <summary>
        /// Returns selector(o.Value) when o has a value, else v; for example, an empty Opt with v =
        /// string.Empty gives string.Empty.
        /// </summary>
        private static K ValueOrDefault<T, K>(Opt<T> o, Func<T, K> selector, K v)
        {
            if (o.HasValue)
            {
                return selector(o.Value);
            }

            return v;
        }

        /// <summary>
        /// Detaches from the config, the IDE service and every container, and disposes each created
        /// agent.
        /// </summary>
        public void Dispose()
        {
            configSubscription?.Dispose();
            ideService.EnvironmentChanged -= EnvironmentChangedEventHandler;
            RemoveAgentContainers(AgentContainers.ToList());
        }

        public void OnNext(ConfigChange value)
        {
            // Any config change re-reads the configured agents, but errors and completion of the
            // config stream are ignored.
            UpdateAgents();
        }

        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }

        private string viewFilter = string.Empty;
        private readonly Func<Uri, Task<IAgentViewModel>> asyncAgentViewModelCreator;
        private readonly IRemotePanelConfig config;
        private IDisposable configSubscription;
        private readonly IIDEService ideService;
        private ObservableCollection<TestProjectInfo> projects;
        private Opt<TestProjectInfo> selectedProject = Opt<TestProjectInfo>.None;
        private Opt<RunConfigInfo> selectedConfig;
        private ICollection<IAgentContainerViewModel> agents = new ObservableCollection<IAgentContainerViewModel>();
        private readonly CollectionViewSource agentsViewSource = new CollectionViewSource();
    }
}
