/*
 * Hands out an app-logic channel whose lease expires leaseTime milliseconds after creationDate.
 * Each GetChannel call returns the current channel and starts a background refresh. The refresh
 * replaces the channel with a snapshot of the root channel's full hierarchy and restarts the
 * lease. If a refresh fails, the lease is revoked. Derived caches read leaseTime and creationDate
 * to decide when to refresh.
 */
using System;
using System.Threading;
using static Ranorex.Core.BaseServices;
using Ranorex.Plugin.Mobile.Device.Channels;

namespace Ranorex.Plugin.Mobile.Device.Cache
{
	using DateTime = System.DateTime;
	internal class TimeLeaseCache : ITimeLeaseCache, IDisposable
	{
		protected readonly int leaseTime;
		protected DateTime creationDate;

		private readonly IAppLogicChannel rootChannel;
		private IAppLogicChannel channel;
		
		private bool isRevoked;
		private bool isFetching; // indicate that update is running asynchronously
		private bool disposed;

		public TimeLeaseCache(IAppLogicChannel leasedChannel, IAppLogicChannel rootChannel, int leaseTimeMs)
		{
			leaseTime = leaseTimeMs;
			this.channel = leasedChannel;
			this.rootChannel = rootChannel;
			this.creationDate = Now;
		}

		public void Dispose()
		{
			disposed = true;
		}

		public bool IsDisposed()
		{
			// The cache counts as disposed as soon as the root channel is disposed, even if
			// Dispose was never called here.
			return disposed || rootChannel.IsDisposed();
		}

		protected static DateTime Now
		{
			get { return Time.UtcNow; }
		}

		public bool IsValid()
		{
			if (isRevoked || IsDisposed())
				return false;
			// return true if data is retrieved asynchronously to avoid lock
			if (isFetching) //always delivers the channel
				return true;

			// Example: with leaseTime 2000 and a lease created at t=0, a check at 1500 ms returns
			// true and a check at 2500 ms returns false.
			return (Now - creationDate).TotalMilliseconds < leaseTime;
		}

		public void RevokeLease()
		{
			isRevoked = true;
		}

		public IAppLogicChannel GetChannel()
		{
			if (!IsDisposed())
			{
				RefreshAsync();
				return channel;
			}
			return null;
		}

		public void RefreshAsync()
		{
			if (!isFetching)
			{
				isFetching = true;
				ThreadPool.QueueUserWorkItem(_ =>
				{
					try
					{
						if (!IsDisposed())
						{
							channel = new SnapshotAppChannel(rootChannel.GetFullHierachy());
							creationDate = Now;
							isFetching = false;
						}
					}
					catch
					{
						isRevoked = true;
					}
					finally
					{
						isFetching = false;
					}
				});
			}
		}
	}
}
