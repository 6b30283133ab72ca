using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ranorex.Common.Data;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Utils.Xml;
using Ranorex.Common.Extensions;
using Ranorex.Core.Remote.Store;
using Ranorex.Common;
using Ranorex.Libs;
#if !RANOREX_SELENIUM_PLUGIN
#endif

namespace Ranorex.Core.Remote.Service
{
    /// <summary>
    /// Service for connecting to runtime instances.
    /// </summary>
    internal sealed class RemotePluginService : IRemotePluginService
    {
        private readonly IEndpointInfoStore store;
        private static IRemotePluginService instance;

        public Opt<RuntimeEndpoint> ActiveRemote { get; private set; }

        /// <inheritdoc />
        public bool IsOnLocalHost { get { return !GetActiveRemoteRootFlavorElement().HasValue; } }

        public bool IsOnMobileRemote
        {
            get
            {
                return GetActiveRemoteRootFlavorElement().HasValue
                    ? GetActiveRemoteRootFlavorElement().Value.GetType().Name.ToLowerInvariant().Contains("mobile")
                    : false;
            }
        }
        private readonly Dictionary<RemotePlugin, HashSet<RuntimeEndpoint>> pluginEndpointMap = new Dictionary<RemotePlugin, HashSet<RuntimeEndpoint>>();

        private static readonly KeyEqualityComparer<RuntimeEndpoint, Guid> RuntimeEndpointIdComparer =
            new KeyEqualityComparer<RuntimeEndpoint, Guid>(repi => repi.Info.Id);

        public IWeakEventSource<EventArgs> EndpointsChanged { get; } = new WeakEventSource<EventArgs>();
        public IWeakEventSource<EventArgs> ActiveRootChanged { get; } = new WeakEventSource<EventArgs>();
        public IEnumerable<TechInfo> Technologies => pluginEndpointMap.Keys.Select(p => p.Technology);

        RemotePluginService(IEndpointInfoStore store)
        {
            this.store = store;
        }

        private void ConfigChanged(object sender, EventArgs e)
        {
            UpdateRuntimeEndpoints();
            ResetActiveRemoteIfNeeded();
        }

        public static IRemotePluginService Instance
        {
             get { return instance ?? (instance = CreateService()); }
        }

        public bool EndpointsConfigured
        {
            get
            {
                return GetAll().SelectMany(kv => kv.Value).Any();
            }
        }

        public bool IsCurrentRootARemote
        {
            get { return ActiveRemote.HasValue; }
        }

        private IEnumerable<RuntimeEndpoint> AllEndpoints
        {
            get
            {
                var list = new List<RuntimeEndpoint>();
                foreach (var item in pluginEndpointMap.Values)
                {
                    list.AddRange(item);
                }
                return list;
            }
        }

        public IAddEndpointControl CreateAddEndpointControl(TechInfo tech)
        {
            return pluginEndpointMap.Keys.Single(p => p.Technology.Equals(tech)).CreateAddEndpointControl();
        }

        public IEndpointDetailsControl CreateEndpointDetails(RuntimeEndpoint endpoint)
        {
            return pluginEndpointMap.Keys.Single(p => p.Technology.Equals(endpoint.Technology)).CreateEndpointDetails(endpoint);
        }

        public IEndpointEditDetailsControl CreateEndpointEditDetails(RuntimeEndpoint endpoint, Action navigateBack)
        {
            return pluginEndpointMap.Keys.Single(p => p.Technology.Equals(endpoint.Technology)).CreateEndpointEditDetails(endpoint, navigateBack);
        }

        public IDictionary<RemotePlugin, IEnumerable<RuntimeEndpoint>> GetAll()
        {
            var dict = new Dictionary<RemotePlugin, IEnumerable<RuntimeEndpoint>>();
            foreach (var pair in pluginEndpointMap)
            {
                dict.Add(pair.Key, pair.Value);
            }

            return dict;
        }

        /// <inheritdoc />
        public void Init()
        {
            UpdateRuntimeEndpoints();
            Configuration.ConfigurationFileChanged.Subscribe(this.ConfigChanged);
        }

        /// <inheritdoc />
        public void Register(RemotePlugin plugin)
        {
            pluginEndpointMap.Add(plugin, new HashSet<RuntimeEndpoint>(RuntimeEndpointIdComparer));
        }

        /// <inheritdoc />
        public void Add(RemotePlugin plugin, IEndpointInfo info)
        {
            store.Add(ToGroup(plugin), info);
            UpdateRuntimeEndpoints();
            RxTelemetry.Client.Track(RxTelemetry.Events.AddEndpoint.Event(plugin.Technology.Name.Value, AllEndpoints.Count()));
        }

        /// <inheritdoc />
        public Opt<FlavorElement> GetActiveRemoteRootFlavorElement()
        {
            if (!ActiveRemote.HasValue)
            {
                return Opt<FlavorElement>.None;
            }

            var rootFlavorElement = ActiveRemote.Value.CreateRootFlavorElement();
            if (!rootFlavorElement.HasValue)
            {
                return Opt<FlavorElement>.None;
            }

            return rootFlavorElement.Value.ToOpt();
        }

        /// <inheritdoc />
        public void MakeCurrentRoot(RuntimeEndpoint endpoint)
        {
            ActiveRemote = endpoint.CheckNotNull(nameof(endpoint)).ToOpt();
            ActiveRootChanged.Raise(this, EventArgs.Empty);
            SendCoreTelemetry();
        }

        /// <inheritdoc />
        public void MakeCurrentRoot(Name endpointName)
        {
            EnsureRemotePluginsRegistered();
            var ep = AllEndpoints.FirstOrDefault(e => e.Info.DisplayName == endpointName);

            if (ep != null)
            {
                MakeCurrentRoot(ep);
                return;
            }

            var endpointNames = AllEndpoints.Select(ep => $"'{ep.Info.DisplayName}'").JoinToString("[", ", ", "]");
            throw new ArgumentException(string.Format(CoreResources.EndpointNotFound3A, endpointName, AllEndpoints.Count(), endpointNames));
        }

        /// <inheritdoc />
        public void ResetCurrentRootToLocalhost()
        {
            ActiveRemote = Opt<RuntimeEndpoint>.None;
            ActiveRootChanged.Raise(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public void Remove(IEndpointInfo info)
        {
            store.Remove(info);
            UpdateRuntimeEndpoints();
        }

        /// <inheritdoc />
        public void Disable(IEndpointInfo info)
        {
            ChangeControlFlag(info, EndpointControlFlags.Disabled);
        }

        /// <inheritdoc />
        public void Enable(IEndpointInfo info)
        {
            ChangeControlFlag(info, EndpointControlFlags.None);
        }

        /// <inheritdoc />
        public bool IsCurrentRoot(RuntimeEndpoint endpoint)
        {
            return ActiveRemote.HasValue && ActiveRemote.Value.IsSameEndpoint(endpoint);
        }

        /// <inheritdoc />
        public void Update(IEndpointInfo info)
        {
            var runtimeEndpoint = GetRuntimeEndpointByInfo(info);
            runtimeEndpoint.DisconnectAsync();
            store.Update(info);
            runtimeEndpoint.ConnectAsync();
        }

        /// <inheritdoc />
        public void Reconnect(IEndpointInfo info)
        {
            var runtimeEndpoint = GetRuntimeEndpointByInfo(info);
            runtimeEndpoint?.ReconnectAsync();
        }

        /// <inheritdoc />
        public void DisconnectAllEndpoints()
        {
            foreach (var kvp in pluginEndpointMap)
            {
                RemoveAll(kvp);
            }
        }

        internal static RemotePluginService __ForTestingOnly__Create(IEndpointInfoStore s)
        {
            return new RemotePluginService(s);
        }

        internal static IDisposable __ForTestingOnly__InstanceOverride(IRemotePluginService testInstance)
        {
            return new SetBackOnDispose<IRemotePluginService>(instance, testInstance, i => instance = i);
        }


        private static IRemotePluginService CreateService()
        {
            return new RemotePluginService(
                new EndpointStore(
                    new JsonObjectStore(
                        new ConfigStringStore(
                            () => Core.Configuration.Current,
                            Configuration.EndpointConfiguration.EndpointsKey),
                        new CDataWrapper())));
        }

        private static EndpointGroup ToGroup(RemotePlugin plugin)
        {
            return new EndpointGroup() { Value = plugin.Name };
        }

        private static void EnsureRemotePluginsRegistered()
        {
            PluginManager.Instance.LoadDefaultPlugins();
        }
               
        private void ResetActiveRemoteIfNeeded()
        {
            ActiveRemote.Map(active =>
            {
                if (!Exists(active) && IsCurrentRootARemote)
                {
                    Instance.ResetCurrentRootToLocalhost();
                }
            });
        }

        private bool Exists(RuntimeEndpoint ep)
        {
            return GetAll().SelectMany(a => a.Value).Any(endpoint => endpoint.IsSameEndpoint(ep));
        }

        private void ChangeControlFlag(IEndpointInfo i, EndpointControlFlags f)
        {
            var newInfo = i.ToMutable();
            newInfo.ControlFlags = f;
            store.Update(newInfo);
            UpdateRuntimeEndpoints();
        }

        private void UpdateRuntimeEndpoints()
        {
           
            foreach (var kvp in pluginEndpointMap)
            {
                UpdateRuntimeEndpoints(kvp);
            }

            EndpointsChanged.Raise(this, EventArgs.Empty);
        }

        private void UpdateRuntimeEndpoints(KeyValuePair<RemotePlugin, HashSet<RuntimeEndpoint>> mapEntry)
        {
            CreateAndConnectNewEndpionts(mapEntry);
            KillRemovedEndpoints(mapEntry);
        }

        private void CreateAndConnectNewEndpionts(KeyValuePair<RemotePlugin, HashSet<RuntimeEndpoint>> mapEntry)
        {
            var plugin = mapEntry.Key;
            var storeEndpoints = store.Get(ToGroup(plugin));
            var currentEndpointPlugin = mapEntry.Value;

            foreach (var item in storeEndpoints)
            {
                var runtimeEndpoint = new RuntimeEndpoint(plugin, item, this);
                if (!currentEndpointPlugin.Contains(runtimeEndpoint))
                {
                    currentEndpointPlugin.Add(runtimeEndpoint);
                    runtimeEndpoint.ConnectAsync();
                }
            }

            foreach (var runtimeEndpoint in currentEndpointPlugin)
                if (runtimeEndpoint.NeedsToBeConnected)
                    runtimeEndpoint.ConnectAsync();
        }

        private void KillRemovedEndpoints(KeyValuePair<RemotePlugin, HashSet<RuntimeEndpoint>> kvp)
        {
            var plugin = kvp.Key;
            var storeEndpoins = store.Get(ToGroup(plugin));
            var comparer = Ranorex.Common.Data.KeyEqualityComparer.Create<IEndpointInfo, Guid>(e => e.Id);
            var toRemove = pluginEndpointMap[plugin].Where(repi => !storeEndpoins.Contains(repi.Info, comparer)).ToList();
            Remove(kvp, toRemove);
        }

        private void RemoveAll(KeyValuePair<RemotePlugin, HashSet<RuntimeEndpoint>> ep)
        {
            Remove(ep, ep.Value.ToList());
        }

        private void Remove(KeyValuePair<RemotePlugin, HashSet<RuntimeEndpoint>> kvp, List<RuntimeEndpoint> toRemove)
        {
            foreach (var ep in toRemove)
            {
                if (IsCurrentRoot(ep))
                {
                    ResetCurrentRootToLocalhost();
                }

                ep.Dispose();
                kvp.Value.Remove(ep);
            }
        }

        private RuntimeEndpoint GetRuntimeEndpointByInfo(IEndpointInfo info)
        {
            return pluginEndpointMap
                .SelectMany(kv => kv.Value)
                .Where(entry => entry.Info.Id == info.Id)
                .SingleOrDefault();
        }

        private bool ContainsInstance(Opt<RuntimeEndpoint> runtimeEndpoint)
        {
            return runtimeEndpoint.HasValue == false || pluginEndpointMap
                       .SelectMany(e => e.Value)
                       .ToList()
                       .Any(e => ReferenceEquals(e, runtimeEndpoint.Value));
        }

        /// <summary>
        /// Sends a corresponding core telemetry event for the technology of the current endpoint if exists.
        /// </summary>
        private void SendCoreTelemetry()
        {
            string techname = ActiveRemote.Value.Technology.Name.Value;

            switch (techname)
            {
                case "WebDriver":
                    RxTelemetry.Client.CoreEvents.Track(Contracts.Core.Telemetry.CoreEvent.WebDriverIntegration);
                    break;

                case "iOS":
                case "Android":
                    RxTelemetry.Client.CoreEvents.Track(Contracts.Core.Telemetry.CoreEvent.MobileRemoteIntegration);
                    break;
            }
        }
    }
}
