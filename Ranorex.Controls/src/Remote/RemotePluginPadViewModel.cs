using System.Linq;
using System.Threading;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;

namespace Ranorex.Controls.Remote
{
	/// <summary>
	/// Page stack for the endpoints pad: the welcome page while no endpoints are configured,
	/// otherwise the endpoint list as the root.
	/// </summary>
	internal class RemotePluginPadViewModel : RemotePluginPageNavigationViewModel
	{
		private readonly IRemotePluginService service;
		private readonly EndpointsViewModel endpointsViewModel;

		/// <summary>
		/// Important as Ranorex legacy UI is heavily asynchonuous,
		/// So we need to ensure that we set the proper context
		/// </summary>
		private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

		/// <summary>
		/// Build this on the UI thread, because endpoint changes are marshalled to the context
		/// captured at construction.
		/// </summary>
		public RemotePluginPadViewModel (IRemotePluginService service)
		{
			// Setup service and commands we need
			this.service = service;
			this.service.EndpointsChanged.Subscribe (HandleEndpointsChanged);

			// Create view models
			endpointsViewModel = new EndpointsViewModel (this.service, ViewDetails, EditDetails);

			// Navigate to home
			NavigateToHome ();
		}

		protected override void NavigateToAddEndpoint ()
		{
			if (!(CurrentPage is AddEndpointViewModel))
				Push (new AddEndpointViewModel (NavigateToHome));
		}

		protected override void NavigateToHome ()
		{
			if (ShowWelcomeIfNeeded ())
				return;

			// Endpoints refresh only when switching to the list, not on repeated navigation while
			// it is shown.
			if (!(CurrentPage is EndpointsViewModel)) {
				ClearNavigationStack ();

				foreach (var endpoint in endpointsViewModel
				               .Infos.SelectMany(kv => kv.Value))
					endpoint.CommandRefresh.Execute (null);

				Push (endpointsViewModel);
			}
		}

		protected override void Refresh ()
		{
			foreach (var endpoint in endpointsViewModel
			               .Infos.SelectMany(kv => kv.Value))
				endpoint.CommandRefresh.Execute (null);
		}

		void HandleEndpointsChanged (object sender, System.EventArgs _)
		{
			// Without a captured context the handler runs on the raising thread. Send blocks the
			// raiser until the check completes.
			if (syncContext != null && syncContext != SynchronizationContext.Current) {
				// if for some reason we are not running on the correct context, we send the
				// action to the correct context.
				syncContext.Send (__ => ShowWelcomeIfNeeded (), null);
				return;
			}
			ShowWelcomeIfNeeded ();
		}

		/// <summary>
		/// Returns true whenever the welcome page is shown, so the caller stops navigating.
		/// </summary>
		bool ShowWelcomeIfNeeded ()
		{
			if (NoEndpointsConfigured){
				if (!(CurrentPage is NoEndpointsViewModel) ||
				    (CurrentPage == null)) {
					if(!(CurrentPage is NoEndpointsViewModel)) {
						ClearNavigationStack ();
						Push (new NoEndpointsViewModel (NavigateToAddEndpoint));
					}
					return true;
				}
				return true;
			}

			// Once endpoints exist, the list replaces the welcome page as the new root.
			if (CurrentPage is NoEndpointsViewModel && !NoEndpointsConfigured) {
				ClearNavigationStack ();
				Push (endpointsViewModel);
			}

			return false;
		}

		void ViewDetails (RuntimeEndpoint runtimeEndpoint)
		{
			Push (new EndpointDetailsViewModel (runtimeEndpoint));
		}

		void EditDetails (RuntimeEndpoint runtimeEndpoint)
		{
			Push (new EndpointEditDetailsViewModel (runtimeEndpoint, Back));
		}

		bool NoEndpointsConfigured {
			get { return !service.EndpointsConfigured; }
		}
	}
}
