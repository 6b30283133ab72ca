/*
 * Creates the state manager for one device, which reports technology limitations to the given
 * sink.
 */
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Plugin.Mobile.JalvaLor;

namespace Ranorex.Plugin.Mobile.Device.State {
	interface IDeviceStateManagerFactory {
		IDeviceStateManager Create( EndpointInformation info, ITechnologyLimitationSink limitationSink );
	}
}
