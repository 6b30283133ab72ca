/*
 * Finds agents on the network, validates each one and collects the results in a lock-guarded set.
 * Entries in the set count as equal when their endpoint locations match. DiscoverAsync clears the
 * set and points AgentDiscovery's new-endpoint action at a callback that validates and adds each
 * endpoint. When discovery ends it puts back a no-op action and returns a copy of the set.
 * FromUriAsync validates a single URI and leaves the set untouched. AdvDiscoveryInfo pairs an
 * endpoint with optional agent data and reads its version metadata to report incompatibility.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ranorex.Common.Threading;
using Ranorex.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.Public;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Components;
using Ranorex.Dex.Components.Domain;
using Ranorex.Common.Network;
using Ranorex.Dex.Components.Network;
using System.Diagnostics;
using Ranorex.Common.Extensions;
using Ranorex.Dex.Common.Util;

namespace Ranorex.AgentExecutor
{
    [DebuggerDisplay("{Endpoint.DisplayName}")]
    internal class AdvDiscoveryInfo
    {
        public NetworkEndpointInfo Endpoint { get; }

        public Opt<AgentData> Info { get; }

        public AdvDiscoveryInfo(NetworkEndpointInfo ep, AgentData info)
        {
            this.Endpoint = ep;
            this.Info = info.ToOpt();
        }

        public AdvDiscoveryInfo(NetworkEndpointInfo ep)
        {
            this.Endpoint = ep;
            this.Info = Opt<AgentData>.None;
        }

        /// <summary>
        /// Equality and hashing use only Endpoint.Location, so two entries for the same location
        /// with different agent data are duplicates; the HashSet keeps whichever was added first.
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as AdvDiscoveryInfo;
            return o != null && this.Endpoint.Location.Equals(o.Endpoint.Location);
        }

        public override int GetHashCode()
        {
            return Endpoint.Location.GetHashCode();
        }

        /// <summary>
        /// Returns an empty string both when there is no agent data and when the key is absent, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public string TryGetMetadataValue(string key)
        {
            if(this.Info.HasValue)
            { 
                if(this.Info.Value.Metadata.TryGetValue(key, out string value))
                {
                    return value;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// A missing or whitespace-only version yields None; otherwise the text is parsed as a
        /// System.Version and passed to Versioning for the compatibility check.
        /// </summary>
        public Opt<VersionIncompatibleException> GetVersioningException()
        {
            string agentVersion = TryGetMetadataValue(MetadataKeys.VersionKey);
            if(agentVersion.IsNullOrWhiteSpace())
            {
                return Opt<VersionIncompatibleException>.None;
            }

            return Versioning.GetIncompatibleVersionException(new System.Version(agentVersion));
        }
    }

    internal class AdvancedDiscovery
    {
        private IAgentNetworkUtil util;
        /// <summary>
        /// Both the discovery callbacks and DiscoverAsync touch this set, so every read and write
        /// goes through Access().
        /// </summary>
        private readonly Locked<HashSet<AdvDiscoveryInfo>> infos = new Locked<HashSet<AdvDiscoveryInfo>>(new HashSet<AdvDiscoveryInfo>());
        private readonly AgentDiscovery discovery;
        bool isDiscovering;

        public AdvancedDiscovery(RemoteConfig config)
        {
            var ide = new IdeService(config);
            var apiFactory = ApiFactory.Create(id: new UserId(new NetworkService(), ide.UIConfig.UserIdFormat));
            util = apiFactory.CreateNetworkUtil(config.ApiPort, config.DiscoveryPort);
            discovery = new AgentDiscovery(util, config);
        }

        public async Task<Opt<AdvDiscoveryInfo>> FromUriAsync(System.Uri uri)
        {
            var ep = new NetworkEndpointInfo(uri);
            var i = await util.ValidateAgentEndpointAsync(uri);
            // If validation returns None, the result is None; otherwise the agent data is wrapped
            // together with the endpoint built from the same URI.
            return i.Map(k => k.ToData()).Map(k => new AdvDiscoveryInfo(ep, k));
        }

        public async Task<HashSet<AdvDiscoveryInfo>> DiscoverAsync()
        {
            Clear();
            try
            {
                isDiscovering = true;
                
                // The callback must be set before discovery starts so that no reported endpoint is
                // missed.
                discovery.NewEndpointAction.Action = async i =>
                {
                    await AddNewAsync(i);
                };

                await discovery.DiscoverAsync();
            }
            finally
            {
                // Resetting to a no-op in finally also runs on failure, so late reports are not
                // added to the next run's set.
                discovery.NewEndpointAction.Action = _ => { };
                isDiscovering = false;
            }

            // A copy is returned so that a later Clear on the next discovery does not change the
            // caller's result.
            return GetCopyOfInfos();
        }

        private async Task AddNewAsync(NetworkEndpointInfo ep)
        {
            var i = (await util.ValidateAgentEndpointAsync(ep.Location)).Map(k => k.ToData());
            // Validation is awaited first, so discovery may have ended meanwhile; the flag is
            // checked afterwards and a late result is dropped.
            if (isDiscovering)
            {
                i.Map(k => AddEntry(new AdvDiscoveryInfo(ep, k)));
            }
        }

        private void AddEntry(AdvDiscoveryInfo i)
        {
            using (var s = infos.Access())
            {
                s.Value.Add(i);
            }
        }

        private void Clear()
        {
            using (var s = infos.Access())
            {
                s.Value.Clear();
            }
        }

        private HashSet<AdvDiscoveryInfo> GetCopyOfInfos()
        {
            using (var s = infos.Access())
            {
                return new HashSet<AdvDiscoveryInfo>(s.Value);
            }
        }
    }
}
