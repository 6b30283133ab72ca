using System;
using Ranorex.Core;
using Ranorex.Libs.Threading;

namespace Ranorex.Plugin.Mobile.Utils
{
	/// <summary>
	/// Waiting helpers for callers that poll a condition on the device state.
	/// </summary>
	internal static class SyncContextHelper
	{
		/// <summary>
		/// Waits as long as <paramref name="waitWhile"/> holds, checking it every <paramref name="interval"/>.
		/// </summary>
		/// <exception cref="TimeoutException">The condition still holds after <paramref name="timeout"/>.</exception>
		public static void WaitForCondition(Func<bool> waitWhile, TimeSpan interval, TimeSpan timeout)
		{
			var watch = new SafeWatch();
			watch.Start();
			while (waitWhile())
			{
				if (watch.Elapsed > timeout)
				{
					throw new TimeoutException(string.Format("The condition did not change within {0}.", timeout));
				}
				ThreadOps.TracedSleep((int)interval.TotalMilliseconds);
			}
		}
	}
}
