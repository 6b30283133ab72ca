/*
 * Creates a channel cache keyed by prefix, app and device information.
 */
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Discovery;

namespace Ranorex.Plugin.Mobile.Device.Cache {
	interface IChannelCacheFactory {
		IChannelCache Create( string prefix, AppInformation appInfo, EndpointInformation deviceInfo );
	}
}
