/*
 * Builds the endpoints page as a map from each remote plugin to view models of its endpoints that
 * match the current search term. The map is rebuilt when the service reports changed endpoints or
 * a changed active root, when a search runs, and after each endpoint command completes. When the
 * service returns any plugins, an entry for the local machine is added under a placeholder plugin.
 * Endpoint view models turn user commands into service calls and then call back into Update.
 * Showing and editing details is handed to callbacks supplied by the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Controls.Wpf;
using Ranorex.Core;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using static Ranorex.Core.Util;
using Ranorex.Libs;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Remote
{
    internal class EndpointsViewModel : PageViewModel
    {
        private readonly IRemotePluginService service;
        private readonly Action<RuntimeEndpoint> showDetails;
        private readonly Action<RuntimeEndpoint> editDetails;

        /// <summary>
        /// Replaced with a new dictionary on each Update rather than changed in place, so the
        /// setter always sees a new value.
        /// </summary>
        private Dictionary<RemotePlugin, IEnumerable<IEndpointVM>> infos = new Dictionary<RemotePlugin, IEnumerable<IEndpointVM>>();
        private String searchTerm = String.Empty;

        public EndpointsViewModel(IRemotePluginService service, Action<RuntimeEndpoint> showDetails, Action<RuntimeEndpoint> editDetails)
        {
            Title = RemotePluginUiLocalization.EndpointsViewPageTitle;

            this.service = service;
            this.showDetails = showDetails.CheckNotNull(nameof(showDetails));
            this.editDetails = editDetails.CheckNotNull(nameof(editDetails));
            // Both events route to the two-argument Update overload, which rebuilds the whole map.
            this.service.EndpointsChanged.Subscribe(Update);
            this.service.ActiveRootChanged.Subscribe(Update);
            CommandSearch = new DelegateCommand<SearchTextBox.SearchParams>(SearchForTerm);
            // The initial build gives the page content before any event fires.
            Update();
        }

        public String SearchTerm
        {
            get => searchTerm;
            set => SetProperty(ref searchTerm, value);
        }

        public override Boolean ShowHomeButton => false;
        public ICommand CommandSearch { get; }

        public Dictionary<RemotePlugin, IEnumerable<IEndpointVM>> Infos
        {
            get => infos;
            set => SetProperty(ref infos, value);
        }

        /// <summary>
        /// Case-insensitive substring test. For example, text "Build-Agent" with filter "agent"
        /// gives index 6, so the result is true. An empty filter gives index 0, so it matches any
        /// text.
        /// </summary>
        private static Boolean Match(String text, String filter)
        {
            return text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Adapter so Update can be subscribed to events that pass a sender and arguments.
        /// </summary>
        private void Update(Object sender, EventArgs a)
        {
            Update();
        }

        private void Update()
        {
            var allPluginsAndEps = service.GetAll();
            var fetchedInfos = new Dictionary<RemotePlugin, IEnumerable<IEndpointVM>>();

            // The local-machine entry is added only when the service knows at least one plugin;
            // with none, the page gets an empty map.
            var anyEpsFound = allPluginsAndEps.Count > 0;
            if (anyEpsFound)
            {
                // Update is passed in so that switching the root back to localhost rebuilds the
                // page.
                var localEpVm = new LocalEndpointVM(Update);
                if (localEpVm.Info.Match(SearchTerm))
                    fetchedInfos.Add(new LocalHostFakeRemotePlugin(),
                        localEpVm.ToEnumerable());
            }

            // Plugins with no endpoints are dropped, but a plugin whose endpoints all fail the
            // search stays with an empty sequence. Each value is a deferred LINQ query, so
            // SearchTerm is read and new EndpointVM objects are created every time a value is
            // enumerated.
            fetchedInfos.AddAll(
                allPluginsAndEps
                    .Where(i => i.Value.Count() > 0)
                    .ToDictionary(kv => kv.Key,
                        kv => kv.Value.Where(epi => epi.Info.Match(SearchTerm))
                            .Select(epi =>
                                new EndpointVM(epi, service, Update, showDetails, editDetails) as IEndpointVM)));

            Infos = fetchedInfos;
            // A null property name marks every property as changed, so bindings other than Infos
            // also re-read.
            OnPropertyChanged(null);
        }

        /// <summary>
        /// Stores the term first, because Update filters by SearchTerm.
        /// </summary>
        private void SearchForTerm(SearchTextBox.SearchParams p)
        {
            SearchTerm = p.SearchTerm;
            Update();
        }

        /// <summary>
        /// Static, so one setting is shared by every instance; it starts as true.
        /// </summary>
        public static Boolean AllowToSwitchRoot { get; set; } = true;

        /// <summary>
        /// Common surface that lets real endpoints and the local-machine entry appear in the same
        /// lists.
        /// </summary>
        internal interface IEndpointVM
        {
            ICommand CommandViewDetails { get; }
            ICommand CommandDelete { get; }
            ICommand CommandEdit { get; }
            ICommand CommandDisable { get; }
            ICommand CommandEnable { get; }
            ICommand CommandRefresh { get; }
            ICommand CommandMakeCurrentHost { get; }
            IEnumerable<NamedCommand> Actions { get; }

            Boolean Enabled { get; }

            IEndpointInfo Info { get; }
            TechInfo Technology { get; }
            Boolean IsCurrentRoot { get; }
        }

        /// <summary>
        /// Wraps one RuntimeEndpoint. Each state-changing command calls the page's update callback
        /// after its action, so the whole map is rebuilt.
        /// </summary>
        public class EndpointVM : ViewModel, IEndpointVM
        {
            private readonly DelegateCommand commandViewDetails;
            private readonly DelegateCommand commandDelete;
            private readonly DelegateCommand commandEdit;
            private readonly DelegateCommand commandDisable;
            private readonly DelegateCommand commandEnable;
            private readonly DelegateCommand commandRefresh;
            private readonly RuntimeEndpoint runtimeEndpoint;
            private readonly IRemotePluginService service;
            private readonly Action<RuntimeEndpoint> showDetails;
            private readonly Action<RuntimeEndpoint> editDetails;

            public EndpointVM(RuntimeEndpoint runtimeEndpoint, IRemotePluginService service, Action updateCallback,
                Action<RuntimeEndpoint> showDetails, Action<RuntimeEndpoint> editDetails)
            {
                this.runtimeEndpoint = runtimeEndpoint.CheckNotNull(nameof(runtimeEndpoint));
                this.service = service.CheckNotNull(nameof(service));
                this.showDetails = showDetails.CheckNotNull(nameof(showDetails));
                this.editDetails = editDetails.CheckNotNull(nameof(editDetails));
                commandViewDetails = new DelegateCommand(() => { ViewDetails(); });
                commandEdit = new DelegateCommand(() => { ViewEditDetails(); });
                commandDisable = new DelegateCommand(() =>
                {
                    Disable();
                    updateCallback.Invoke();
                });
                commandEnable = new DelegateCommand(() =>
                {
                    Enable();
                    updateCallback.Invoke();
                });
                
                commandRefresh = new DelegateCommand(() =>
                {
                    Refresh();
                    updateCallback.Invoke();
                });
                CommandMakeCurrentHost = new DelegateCommand(
                    () =>
                    {
                        MakeCurrentHost();
                        updateCallback.Invoke();
                    },
                    () => !IsCurrentRoot);
                commandDelete = new DelegateCommand(() =>
                {
                    Delete();
                    updateCallback.Invoke();
                }, () => !IsCurrentRoot);

                // Actions are taken once, here, from the live endpoint; without an endpoint the
                // list is empty.
                Actions = runtimeEndpoint.Endpoint.HasValue
                    ? runtimeEndpoint.Endpoint.Value.Actions.AsNamedCommands()
                    : new List<NamedCommand>();
                // Any change on the runtime endpoint re-raises all of this view model's
                // properties.
                runtimeEndpoint.PropertyChanged += (s, e) => OnPropertyChanged(null);
            }

            /// <summary>
            /// Enabled is true unless the Disabled control flag is set.
            /// </summary>
            public Boolean Enabled => !Info.ControlFlags.HasFlag(EndpointControlFlags.Disabled);

            public ICommand CommandViewDetails => commandViewDetails;
            public ICommand CommandDelete => commandDelete;
            public ICommand CommandEdit => commandEdit;
            public ICommand CommandDisable => commandDisable;
            public ICommand CommandEnable => commandEnable;
            public ICommand CommandRefresh => commandRefresh;
            public ICommand CommandMakeCurrentHost { get; }
            public ICommand CommandRun { get; }

            public Boolean IsCurrentRoot => service.IsCurrentRoot(runtimeEndpoint);

            public Boolean Alive { get; set; }

            public IEndpointInfo Info => runtimeEndpoint.Info;

            /// <summary>
            /// Lower-cased status text, or null when there is no endpoint or no status.
            /// </summary>
            public String StatusString => Status?.ToString()
                .ToLowerInvariant();

            public String LocalizedString => Status?.ToLocalizedString();

            public TechInfo Technology => runtimeEndpoint.Technology;

            /// <summary>
            /// Null when the runtime endpoint has no endpoint.
            /// </summary>
            private EndpointStatus Status => !runtimeEndpoint.Endpoint.HasValue ? null : runtimeEndpoint.Endpoint.Value.Status;

            public IEnumerable<NamedCommand> Actions { get; private set; }

            private void ViewDetails()
            {
                showDetails(runtimeEndpoint);
            }

            /// <summary>
            /// Asks for confirmation, and only a Yes answer removes the endpoint. The command's
            /// update callback still runs after either answer.
            /// </summary>
            private void Delete()
            {
                var result =
                    MessageBox.Show(
                        String.Format(Localization.DeleteEndpointMessage1A, Info.DisplayName),
                        Localization.DeleteConfirmationHeader, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                    service.Remove(Info);
            }

            private void ViewEditDetails()
            {
                editDetails(runtimeEndpoint);
            }

            /// <summary>
            /// The runtime endpoint changes state first, then Enabled is re-raised so bindings read
            /// the new flag.
            /// </summary>
            private void Disable()
            {
                runtimeEndpoint.Disable();
                OnPropertyChanged(nameof(Enabled));
            }

            private void Enable()
            {
                runtimeEndpoint.Enable();
                OnPropertyChanged(nameof(Enabled));
            }

            /// <summary>
            /// Returns early when already the root, in addition to the command's own guard.
            /// </summary>
            private void MakeCurrentHost()
            {
                if (IsCurrentRoot)
                    return;

                RemotePluginService.Instance.MakeCurrentRoot(runtimeEndpoint);
            }

            /// <summary>
            /// Reconnects through the service by endpoint info.
            /// </summary>
            private void Refresh()
            {
                service.Reconnect(Info);
            }
        }

        /// <summary>
        /// Stands for the local machine in the endpoint list. Only the make-current-host and
        /// refresh commands are assigned, and refresh does nothing. Both status strings show the OS
        /// version read at construction.
        /// </summary>
        internal class LocalEndpointVM : ViewModel, IEndpointVM
        {
            private readonly Action updateCallback;

            private String statusReplacement = String.Empty;

            public LocalEndpointVM(Action updateCallback)
            {
                this.updateCallback = updateCallback.CheckNotNull(nameof(updateCallback));
                CommandMakeCurrentHost = new DelegateCommand(() => { MakeCurrentHost(); }, () => !IsCurrentRoot);
                CommandRefresh = new DelegateCommand(() => { });
                statusReplacement = BaseServices.SystemIO.OsVersion();
            }

            public ICommand CommandViewDetails { get; }
            public ICommand CommandDelete { get; }
            public ICommand CommandEdit { get; }
            public ICommand CommandDisable { get; }
            public ICommand CommandEnable { get; }
            public ICommand CommandRefresh { get; }
            public ICommand CommandMakeCurrentHost { get; }
            public IEnumerable<NamedCommand> Actions { get; private set; } = new List<NamedCommand>();
            public Boolean Enabled => true;

            /// <summary>
            /// A new info object is built on each read, using the host name as display name.
            /// </summary>
            public IEndpointInfo Info =>
                new MutableEndpointInfo
                {
                    Url = "Localhost",
                    DisplayName = BaseServices.SystemIO.HostName()
                        .ToName()
                };

            public TechInfo Technology => new TechInfo
            {
                Name = "Desktop".ToName()
            };

            public String StatusString => statusReplacement;

            public String LocalizedString => statusReplacement;

            /// <summary>
            /// The local machine counts as the current root whenever the active root is not a
            /// remote.
            /// </summary>
            public Boolean IsCurrentRoot => !RemotePluginService.Instance.IsCurrentRootARemote;

            private void MakeCurrentHost()
            {
                if (IsCurrentRoot)
                    return;

                // A wait cursor is shown during the reset and page rebuild, and disposing the
                // context ends it even if the reset throws.
                using (new CursorContext(System.Windows.Forms.Cursors.WaitCursor))
                {
                    RemotePluginService.Instance.ResetCurrentRootToLocalhost();
                    updateCallback.Invoke();
                }
            }
        }

        /// <summary>
        /// Placeholder plugin used only as the map key for the local-machine entry. Each member
        /// that would create an endpoint, control or root element throws NotSupportedException, so
        /// only its identity and Technology can be used.
        /// </summary>
        private class LocalHostFakeRemotePlugin : RemotePlugin
        {
            public LocalHostFakeRemotePlugin()
                : base("plugin.local.remote", "", "")
            {
            }

            public override TechInfo Technology => new TechInfo
            {
                Name = "Desktop".ToName()
            };

            public override IEndpoint Create(IEndpointInfo info)
            {
                throw new NotSupportedException();
            }

            public override IAddEndpointControl CreateAddEndpointControl()
            {
                throw new NotSupportedException();
            }

            public override IEndpointDetailsControl CreateEndpointDetails(RuntimeEndpoint runtimeEndpoint)
            {
                throw new NotSupportedException();
            }

            public override IEndpointEditDetailsControl CreateEndpointEditDetails(RuntimeEndpoint runtimeEndpoint,
                Action navigateBack)
            {
                throw new NotSupportedException();
            }

            public override FlavorElement CreateRootFlavorElement(IEndpoint endpoint)
            {
                throw new NotSupportedException();
            }
        }
    }
}
