/*
 * Holds at most one app channel, reporting whether one is stored.
 */
using Ranorex.Plugin.Mobile.Device.Channels;

namespace Ranorex.Plugin.Mobile.Device.Cache {
	interface IChannelCache {
		bool IsPresent { get; }
		IAppLogicChannel CacheChannel { get; }
		void Store( IAppLogicChannel channel );
	}
}
