/*
 * Creates network utilities from two ports and agent API clients from options.
 */
using Ranorex.Common.Types;

namespace Ranorex.Dex.Components.Network;

public interface IApiFactory
{
  IAgentNetworkUtil CreateNetworkUtil(Port apiPort, Port discoveryPort);

  IAgentNetworkApi CreateAgentApi(CreateAgentApiOptions options);
}
