using System;
using System.Threading;
using NLog;
using Ranorex.Libs.Threading;
using Ranorex.Plugin.Mobile.Device.Channels;

namespace Ranorex.Plugin.Mobile.Device.Cache
{
	using DateTime = System.DateTime;
	/// <summary>
	/// Cache, which is refreshed constantly to keep the time lease valid
	/// </summary>
	internal sealed class ConstantRefreshCache : TimeLeaseCache
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		private static readonly string ThreadName = "ConstantRefreshCacheTaskThread";
		private Thread taskThread;

		/// <summary>
		/// The fetcher thread starts during construction, so refreshing begins as soon as the cache
		/// exists.
		/// </summary>
		public ConstantRefreshCache(IAppLogicChannel leasedChannel, IAppLogicChannel rootChannel, int leaseTimeMs)
			: base(leasedChannel, rootChannel, leaseTimeMs)
		{
			StartFetcher();
		}

		private void StartFetcher()
		{
			if (taskThread == null)
			{
				// DEVNOTE: This an ideal example for a scenario where you don't want to use the ThreadOps thread wrapper. Therefor it is noted as background thread and kept long-running.
				taskThread = new Thread(Execute) { Name = ThreadName, IsBackground = true };
				taskThread.Start();
			}
		}

		private void Execute()
		{
			try
			{
				while (!IsDisposed())
				{
					// Polls every 500 ms. Disposal is therefore noticed within about half a
					// second.
					ThreadOps.TracedSleep(500);

					if (IsDisposed())
						continue;

					// Refreshes once half the lease has passed. For example, with leaseTime 2000 a
					// refresh starts after 1000 ms, which is well before expiry. leaseTime / 2 is
					// integer division.
					if (TimeLeaseCache.Now - creationDate > TimeSpan.FromMilliseconds(leaseTime / 2))
					{
						this.RefreshAsync();
					}
				}
			}
			catch (ThreadAbortException exc)
			{
				logger.Warn(exc, $"{ThreadName} failed.");
				Thread.ResetAbort();
			}
			catch (Exception exc)
			{
				logger.Warn(exc, $"{ThreadName} failed.");
			}
			finally
			{
				// Clearing the field lets StartFetcher start a new thread later.
				taskThread = null;
			}
		}
	}
}
