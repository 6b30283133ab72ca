/*
 * Builds remote agents. CreateAgentAsync runs one UpdateAsync before wrapping the agent in a
 * logger, so the first update has finished before the caller receives the agent.
 */
using System;
using System.Threading.Tasks;

namespace Ranorex.Dex.Components.Domain
{
	public class RemoteAgentFactory : IRemoteAgentFactory
	{
		public RemoteAgentFactory()
		{
		}

		public IRemoteAgentApi CreateAgentApi(IAgentNetworkApi networkApi)
		{
			// The same network API object fills both constructor parameters.
			return new RemoteAgentApi(networkApi, networkApi);
		}

		public async Task<IRemoteAgent> CreateAgentAsync(IRemoteAgentApi agentApi)
		{
			var remote = new RemoteAgent(agentApi, defaultMaxJobAge);
			await remote.UpdateAsync();
			return new RemoteAgentLogger(remote);
		}

		/// <summary>
		/// Every remote agent starts with a one-day maximum job age.
		/// </summary>
		TimeSpan defaultMaxJobAge = TimeSpan.FromDays(1);
	}
}
