/*
 * Registers the host-watcher endpoint with its request and response types; the parameterless
 * constructor passes -1 to the request body.
 */
using OmniSharp.Mef;
using OmniSharp.Models.V2;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Plugin.Handlers
{
	[OmniSharpEndpoint(RequestNames.SetupHostWatcher,
		              typeof(SetupHostWatcherRequestBody),
		              typeof(SetupHostWatcherResponse))]
	public class SetupHostWatcherRequest : SetupHostWatcherRequestBody
	{
		public SetupHostWatcherRequest() : base(-1) {}
	}
}
