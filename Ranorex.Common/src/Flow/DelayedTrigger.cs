using System;
using System.Threading;
using System.Timers;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Timer = System.Timers.Timer;

namespace Ranorex.Common.Flow
{
	/// <summary>
	/// Execute the given delegate after a delay once a trigger signal is received.
	/// Each new incoming trigger signal will rescheule the delayed execution.
	/// </summary>
	public sealed class DelayedTrigger : IDelayedTrigger, IDisposable
	{
		private readonly SynchronizationContext sync;
		private readonly Timer timer;
		private readonly Action execute;

		private DelayedTrigger(TimeSpan delay, Action execute)
		{
			// Captured on the constructing thread, so execute runs in that context (for example a
			// UI thread). Without a context it runs on the timer's thread.
			sync = SynchronizationContext.Current;

			timer = new Timer(delay.TotalMilliseconds);
			this.execute = execute.CheckNotNull(nameof(execute));

			timer.Elapsed += HandleTimerElapsed;
		}

		public static IDelayedTrigger Create(TimeSpan delay, Action execute)
		{
			// A delay of zero or less gives a trigger that runs execute synchronously inside
			// Signal. Its Cancel does nothing.
			if (delay.TotalMilliseconds <= 0)
				return new ZeroDelayTrigger(execute);

			return new DelayedTrigger(delay, execute);
		}

		/// <summary>
		/// This is what the end user calls to trigger execution.
		/// Can be called multiple times in batch to start a new wait time.
		/// </summary>
		public void Signal()
		{
			if (timer.Enabled)
			{
				timer.Reset();
			}
			else
			{
				timer.Start();
			}
		}

		public void Cancel()
		{
			timer.Stop();
		}

		public void Dispose()
		{
			timer.Dispose();
		}

		private void HandleTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// Stopped first so one burst of signals leads to exactly one execution, rather than
			// repeating every interval.
			timer.Stop();

			if (sync != null)
			{
				sync.Post(Execute, null);
			}
			else
			{
				Execute(null);
			}
		}

		private void Execute(object state)
		{
			execute.Invoke();
		}


		private class ZeroDelayTrigger : IDelayedTrigger
		{
			private readonly Action execute;

			public ZeroDelayTrigger(Action execute)
			{
				this.execute = execute.CheckNotNull(nameof(execute));
			}

			public void Cancel()
			{
			}

			public void Signal()
			{
				execute();
			}
		}
	}
}
