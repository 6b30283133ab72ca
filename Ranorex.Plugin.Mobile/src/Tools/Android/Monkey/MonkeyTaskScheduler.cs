/*
 * Runs all work for one device on a single background thread that drains a BlockingCollection in
 * the order items were added. An automation action gets a task that completes when the action has
 * run or been skipped. Screenshot and UI requests are merged through their pending flags. The
 * enabled flag is read when each queued item runs, not when it is added, so Stop also suppresses
 * work that is already waiting. Dispose ends adding; the worker then finishes the remaining queue
 * and exits its loop.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using NLog;

namespace Ranorex.Plugin.Mobile.Tools.Android.Monkey {
	/// <summary>
	/// One worker thread a device: automation actions run in the order they come; a screenshot or UI update that is
	/// asked for again before it ran is queued once. While stopped, queued actions are dropped.
	/// </summary>
	sealed class MonkeyTaskScheduler : IMonkeyTaskScheduler, IDisposable {
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		private readonly string key;
		private readonly Action updateScreenshot;
		private readonly Action updateUi;
		private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		private readonly Thread worker;
		/// <summary>
		/// 1 while a screenshot update is queued but not yet started, else 0. It is swapped with
		/// Interlocked, so concurrent callers queue at most one update.
		/// </summary>
		private int screenshotPending;
		private int uiPending;
		/// <summary>
		/// volatile so that Start and Stop, called from other threads, are seen by the worker when
		/// it runs its next item.
		/// </summary>
		private volatile bool enabled = true;

		public MonkeyTaskScheduler(string key, Action updateScreenshot, Action updateUi) {
			this.key = key;
			this.updateScreenshot = updateScreenshot;
			this.updateUi = updateUi;
			worker = new Thread(Work) { IsBackground = true, Name = "Monkey " + key };
			worker.Start();
		}

		public string GetKey() {
			return key;
		}

		public bool IsEnabled() {
			return enabled;
		}

		public void Start() {
			enabled = true;
		}

		public void Stop() {
			enabled = false;
		}

		public Task EnqueueAutomationAction(Action automationAction) {
			var done = new TaskCompletionSource<bool>();
			queue.Add(() => {
				try {
					if (enabled) {
						automationAction();
					}
					// Also reached when the action was skipped because the scheduler is stopped,
					// so the task completes with true either way. An exception from the action
					// faults the task instead of reaching the worker's log.
					done.SetResult(true);
				}
				catch (Exception ex) {
					done.SetException(ex);
				}
			});
			return done.Task;
		}

		public void SignalUpdateScreenshotIntend() {
			// Only the caller that flips the flag from 0 to 1 queues an update; for example, three
			// calls made before the worker reaches it give one update.
			if (Interlocked.Exchange(ref screenshotPending, 1) == 0) {
				queue.Add(() => {
					// Cleared before the update runs, so a request that arrives during the update
					// queues another one rather than being lost.
					Interlocked.Exchange(ref screenshotPending, 0);
					if (enabled) {
						updateScreenshot();
					}
				});
			}
		}

		public void SignalUpdateUiIntend() {
			if (Interlocked.Exchange(ref uiPending, 1) == 0) {
				queue.Add(() => {
					Interlocked.Exchange(ref uiPending, 0);
					if (enabled) {
						updateUi();
					}
				});
			}
		}

		public void Dispose() {
			queue.CompleteAdding();
		}

		private void Work() {
			foreach (var action in queue.GetConsumingEnumerable()) {
				try {
					action();
				}
				catch (Exception ex) {
					// Only failures of screenshot and UI updates land here, since automation
					// actions catch their own. They are logged and the thread goes on with the
					// next item.
					logger.Debug(ex, "Android OS update failed on device " + key);
				}
			}
		}
	}
}
