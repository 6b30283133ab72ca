/*
 * Supplies the edit view model with a fixed sample endpoint at design time, and its back action
 * does nothing. The static sample is created before the constructor runs, so the base constructor
 * receives it.
 */
namespace Ranorex.Plugin.Controls {
	using Ranorex.Common.Extensions;
	using Ranorex.Core.Remote;
	using Ranorex.Core.Remote.Service;

    internal sealed class EndpointEditDetailsViewModelDesignTime : EndpointEditDetailsViewModel {

		public EndpointEditDetailsViewModelDesignTime() : base(endpoint, () => {}) {
		}

		private static RuntimeEndpoint CreateEndpointInfoSampleData() {
			return new RuntimeEndpoint(
				new Plugin.Integrate.WebDriverRemotePlugin(),
				new MutableEndpointInfo {
					DisplayName = "Design time endpoint".ToName(),
					Url = "http://localhost:4444/wd/hub",
					Description = "Design time endpoint"
				},
				RemotePluginService.Instance);
		}

		private readonly static RuntimeEndpoint endpoint = CreateEndpointInfoSampleData();
	}
}
