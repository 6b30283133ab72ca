/*
 * Contract for checking whether a URI answers as an agent, and for finding agents on the local
 * network and reporting each one through a callback.
 */
using System.Net;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Util;
using System;
using System.Threading.Tasks;

namespace Ranorex.Dex.Components.Network;

public interface IAgentNetworkUtil
{
  Task<Opt<PlainAgentData>> ValidateAgentEndpointAsync(Uri uri);

  Task DiscoverAgentsAsync(SyncAction<NetworkEndpointInfo> onDiscovered,
                           Func<IPEndPoint, Task<Opt<NetworkEndpointInfo>>> createRemoteInfo,
                           TimeSpan discoverTime);
}
