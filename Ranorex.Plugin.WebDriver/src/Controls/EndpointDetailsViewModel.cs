/*
 * Presents one runtime endpoint to a view: the constructor reads the endpoint's info and status
 * once and builds two child view models from the same endpoint. Status is set only there, so
 * LocalizedStatus shows the status at construction time.
 */
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core;
using Ranorex.Core.Config;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Libs;
using Ranorex.Mvvm;
using Ranorex.Plugin.Controls.Configs;
using Ranorex.Plugin.Integrate;
using System;


namespace Ranorex.Plugin.Controls {
	internal class EndpointDetailsViewModel : ViewModel {
		private readonly static Readable key = new Readable("capabilities");
		private readonly IEndpointInfo endpointInfo;

		public ConfigsViewModel ConfigsViewModel { get; }
		public BrowsersListViewModel BrowsersViewModel { get; }

		public EndpointDetailsViewModel(RuntimeEndpoint endpoint) {
			endpoint.CheckNotNull(nameof(endpoint));
			this.endpointInfo = endpoint.Info;

			// Status is assigned only inside the Map callback; if it does not run, Status keeps
			// its enum default.
			endpoint.Endpoint.Map(e => Status = e.Status);
			var capabilities = endpointInfo.PluginData;

			ConfigsViewModel = new ConfigsViewModel(endpoint);
			BrowsersViewModel = new BrowsersListViewModel(
				endpoint,
				new Common.Time.SystemTimer(TimeSpan.FromSeconds(5)),
				new Ranorex.Controls.Wpf.Services.WpfMessageBoxService(),
				new WebPageHistory(UIConfig.Instance.ToOpt()));
		}

		public EndpointStatus Status { get; private set; }
		public string LocalizedStatus { get { return Status.ToLocalizedString(); } }
		/// <summary>
		/// DisplayName and Address read the stored info on each access.
		/// </summary>
		public Name DisplayName { get { return endpointInfo.DisplayName; } }
		public String Address { get { return endpointInfo.Url; } }
	}
}
