/*
 * Debounces actions onto the UI thread. Each Invoke replaces the pending action and restarts a
 * Windows Forms timer, so only the last action passed within one delay runs, once, on the tick.
 */
using System;
using System.Windows.Forms;

namespace Ranorex.Controls.Recorder.Utils
{
	internal sealed class CoalescedUiThreadAction : IDisposable
	{
		public void Dispose ()
		{
			timer.Stop ();
			timer.Dispose ();
		}

		public void Invoke (Action a)
		{
			lock (entryLock) {
				// Stopping before restarting resets the countdown. With a 500 ms delay, calls 100
				// ms apart keep postponing the tick.
				timer.Stop ();

				currentAction = a;

				timer.Start ();
			}
		}

		public CoalescedUiThreadAction (TimeSpan delay)
		{
			timer = new Timer ();
			timer.Interval = (int)delay.TotalMilliseconds;
			timer.Tick += HandleTick;
		}

		void HandleTick (object sender, EventArgs e)
		{
			lock (entryLock) {
				try {
					var a = currentAction;

					if (a == null)
						return;

					a.Invoke ();
				}
				finally {
					// The finally block clears the action and stops the timer even if the action
					// throws, so a single tick runs at most one action.
					currentAction = null;
					timer.Stop ();
				}
			}
		}

		private readonly Timer timer;
		private readonly object entryLock = new object ();

		private Action currentAction;
	}
}
