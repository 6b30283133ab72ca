using System;

using Ranorex.Common.Types;

namespace Ranorex.Dex.Common.Dto {
	public static class NetworkEndpointInfoExtensions {

		public static NetworkEndpointInfo ToNetworkEndpointInfo(this Uri location) =>
			new NetworkEndpointInfo(location);

		/// <summary>
		/// Takes the names the agent answered with, when it answered.
		/// </summary>
		public static NetworkEndpointInfo ToNetworkEndpointInfo(this Uri location, Opt<PlainAgentData> agent) {
			var e = new NetworkEndpointInfo(location);
			if (agent.HasValue) {
				e.DisplayName = agent.Value.DisplayName;
				e.Name = Opt.From(new Name(agent.Value.Name));
			}
			return e;
		}
	}
}
