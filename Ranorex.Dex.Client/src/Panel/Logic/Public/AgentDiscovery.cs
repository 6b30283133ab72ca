/*
 * Finds remote agents on the network and turns each responding IP endpoint into endpoint info.
 * DiscoverAsync passes the configured timeout, the NewEndpointAction sink and a factory to the
 * network utility. For each endpoint it reports, the factory builds an HTTP API URI from the
 * endpoint's address plus the configured API port and base address. A URI that cannot be built
 * becomes an empty Opt instead of an exception.
 */
using System;
using System.Net;
using System.Threading.Tasks;

using Ranorex.Common.Types;
using Ranorex.Dex.Client.Panel.Logic.Environment;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Components.Network;

namespace Ranorex.Dex.Client.Panel.Logic.Public
{
    public class AgentDiscovery
    {
        private readonly IAgentNetworkUtil util;
        private readonly IRemotePanelConfig config;

        /// <summary>
        /// The discovery utility receives this action as the sink that new endpoints are pushed to,
        /// so subscribers hear about agents as they are found.
        /// </summary>
        public readonly SyncAction<NetworkEndpointInfo> NewEndpointAction = new SyncAction<NetworkEndpointInfo>();

        public AgentDiscovery(IAgentNetworkUtil util, IRemotePanelConfig config)
        {
            this.util = util;
            this.config = config;
        }

        public async Task DiscoverAsync()
        {
            await util.DiscoverAgentsAsync(NewEndpointAction, CreateEndpointInfo, config.DiscoveryTimeout);
        }

        private async Task<Opt<NetworkEndpointInfo>> CreateEndpointInfo(IPEndPoint endpoint)
        {
            // Maps only a successful URI to endpoint info. An empty Opt passes through unchanged.
            return (await CreateRemoteUri(config, endpoint)).Map(v => v.ToNetworkEndpointInfo());
        }

        /// <summary>
        /// Runs the URI construction on the thread pool so the factory can be awaited.
        /// </summary>
        private static Task<Opt<Uri>> CreateRemoteUri(IRemotePanelConfig e, IPEndPoint ipe)
        {
            return Task.Run(() => CreateUri(e, ipe));
        }

        private static Opt<Uri> CreateUri(IRemotePanelConfig e, IPEndPoint ipe)
        {
            try
            {
                return Opt.From(new Uri(string.Format("http://{0}:{1}/{2}", ipe.Address, e.ApiPort.Value, e.RemoteBaseAddress)));
            }
            catch
            {
                return Opt<Uri>.None;
            }
        }
    }
}
