/*
 * Holds what the mobile endpoint details view shows: the endpoint info, and an Opt wrapping the
 * endpoint object, both set once at construction.
 */
using Ranorex.Common.Types;
using Ranorex.Core.Remote;
using Ranorex.Mvvm;
using Ranorex.Plugin.Mobile.JalvaLor.Bridge;

namespace Ranorex.Plugin.Controls
{
	internal class MobileEndpointDetailsViewModel : ViewModel
	{
		public MobileEndpointDetailsViewModel(IEndpointInfo info, Opt<IMobileEndpoint> endpoint)
		{
			Info = info;
			Endpoint = endpoint;
		}

		public IEndpointInfo Info { get; }

		public Opt<IMobileEndpoint> Endpoint { get; }
	}
}
