/*
 * Implements the agent network contract by handing each call to a new helper object, so calls
 * share no state. Validation asks a ValidateAgentWebApi for this user about the given URI.
 * Discovery runs a DiscoveryRequestCore on the discovery port.
 */
using System.Net;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Types;
using System;
using System.Threading.Tasks;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Components.Network;

internal sealed class AgentNetworkUtilCore(IUserId userId, Port apiPort, Port discoveryPort)
  : IAgentNetworkUtil
{
  private readonly Port apiPort = apiPort;

  public async Task<Opt<PlainAgentData>> ValidateAgentEndpointAsync(Uri uri)
    => await new ValidateAgentWebApi(userId, uri).ValidateAsync();

  /// <summary>
  /// The discoverTime window only starts counting once all probes have been sent, so the whole call
  /// can run longer than discoverTime.
  /// </summary>
  public async Task DiscoverAgentsAsync(SyncAction<NetworkEndpointInfo> onDiscovered,
                                        Func<IPEndPoint, Task<Opt<NetworkEndpointInfo>>> createRemoteInfo,
                                        TimeSpan discoverTime)
    => await new DiscoveryRequestCore(userId, onDiscovered, createRemoteInfo, discoveryPort)
      .DiscoverAgentsAsync(discoverTime);
}
