/*
 * Builds a mobile device from endpoint information and a device store.
 */
using Ranorex.Plugin.Mobile.Device.Storage;
using Ranorex.Plugin.Mobile.Discovery;

namespace Ranorex.Plugin.Mobile.Device
{
	interface IMobileDeviceFactory {
		IMobileDevice Create( EndpointInformation epi, IDeviceStore store );
	}
}
