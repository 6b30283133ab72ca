/*
 * Keeps one app-logic channel in the cache session context under a fixed key. Reads and writes
 * only take effect while that context is active.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Device.Channels;

namespace Ranorex.Plugin.Mobile.Device.Cache
{
	internal class SessionContextChannelCache : IChannelCache
	{
		private readonly string cacheKey;

		public SessionContextChannelCache(string cacheKey)
		{
			this.cacheKey = cacheKey;
		}

		public bool IsPresent
		{
			get
			{
				object obj = null;
				return CacheSessionContext.TryGetValue(cacheKey, out obj);
			}
		}

		public IAppLogicChannel CacheChannel
		{
			get
			{
				// When the session context is inactive, this returns null even if an entry exists,
				// while IsPresent does not check whether the context is active.
				if (!CacheSessionContext.IsActive)
					return null;

				object obj = null;
				if (CacheSessionContext.TryGetValue(cacheKey, out obj))
					return (IAppLogicChannel)obj;

				return null;
			}
		}

		public void Store(IAppLogicChannel channel)
		{
			if (CacheSessionContext.IsActive)
				CacheSessionContext.Set(cacheKey, channel);
		}
	}
}
