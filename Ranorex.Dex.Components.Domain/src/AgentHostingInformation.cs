/*
 * Holds the ports, protocol and error-detail flag that AgentFactory.CreateAsync copies into a
 * network module configuration.
 */
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Dex.LocalStorage;

namespace Ranorex.Dex.Components.Domain
{
	public class AgentHostingInformation
	{
		public Port ApiPort;
		public Port DiscoveryPort;
		public string Protocol;
		public bool IncludeErrorDetails;
	}
}
