/*
 * Gives callers one entry point for checking a single agent's web API and for finding agents on
 * the local network. ValidateAgentEndpointAsync hands the URI and the stored user id to
 * ValidateAgentWebApi. DiscoverAgentsAsync builds a new DiscoveryRequest on the stored discovery
 * port for each call, so every run starts with its own empty set of handled endpoints.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using System.Threading.Tasks;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Common.Types;
using NetworkCommsDotNet.Tools;

namespace Ranorex.Dex.Components.Network
{
    internal sealed class AgentNetworkUtil : IAgentNetworkUtil
    {
        private readonly IUserId userId;
        private readonly Port apiPort;
        private readonly Port discoveryPort;

        public AgentNetworkUtil(IUserId userId, Port apiPort, Port discoveryPort)
        {
            this.userId = userId;
            this.apiPort = apiPort;
            this.discoveryPort = discoveryPort;
        }

        public async Task<Opt<PlainAgentData>> ValidateAgentEndpointAsync(Uri uri)
        {
            var agentWebApi = new ValidateAgentWebApi(userId, uri);
            return await agentWebApi.ValidateAsync();
        }

        public async Task DiscoverAgentsAsync(SyncAction<NetworkEndpointInfo> onDiscovered, Func<System.Net.IPEndPoint, Task<Opt<NetworkEndpointInfo>>> createRemoteInfo, TimeSpan discoverTime)
        {
            var req = new DiscoveryRequest(userId, onDiscovered, createRemoteInfo, discoveryPort);
            await req.DiscoverAgentsAsync(discoverTime);
        }
    }
}
