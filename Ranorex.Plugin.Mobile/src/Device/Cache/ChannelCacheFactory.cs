/*
 * Creates a session-context channel cache whose key is the prefix followed by the app's display
 * name, the app's connection port and the device's display name.
 */
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Discovery;

namespace Ranorex.Plugin.Mobile.Device.Cache
{
	internal class ChannelCacheFactory : IChannelCacheFactory
	{
		public IChannelCache Create(string prefix, AppInformation appInfo, EndpointInformation deviceInfo)
		{
			return new SessionContextChannelCache(prefix + appInfo.DisplayName + appInfo.ConnectionPort + deviceInfo.DisplayName);
		}
	}
}
