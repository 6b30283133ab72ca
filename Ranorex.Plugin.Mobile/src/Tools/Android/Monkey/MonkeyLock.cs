/*
 * Names a non-blocking named lock "DeviceLock" plus the given key and sends its messages to the
 * debug log.
 */
using NLog;

using Ranorex.Core.Utils.Threading;

namespace Ranorex.Plugin.Mobile.Tools.Android.Monkey {
	sealed class MonkeyLock : NonBlockingNamedLock {
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public MonkeyLock(string key)
			: base("DeviceLock" + key, s => { logger.Debug(s); }) {
		}
	}
}
