/*
 * Runs an operation until it succeeds, under one of three policies: a fixed attempt count, user
 * confirmation after each failure, or timed automatic retries followed by user confirmation.
 * Caught failures are handed to an error callback before the next attempt. The timed policy tries
 * once immediately and then on each timer tick. Meanwhile the caller's thread blocks until a
 * success or the deadline.
 */
using System;
using System.Threading;
using Ranorex.Common.Time;
using ITimer = Ranorex.Common.Time.ITimer;
using Ranorex.Common.Util;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Flow
{
	internal static class Retry
	{
		private static readonly Action<Exception> IgnoreError = _ => { };

		public static void AskUser(Action toDo, Action<Exception> onError, Func<bool> askUser)
		{
			// Adapts the action to the generic overload; the null result is discarded.
			AskUser<object>(() =>
			{
				toDo();
				return null;
			}, onError, askUser);
		}

		public static T AskUser<T>(Func<T> toDo, Action<Exception> onError, Func<bool> askUser)
		{
			T result;

			// The operation always runs once; askUser is only consulted after a failure, and a
			// false answer ends the loop with default(T).
			do
			{
				try
				{
					result = toDo();
					return result;
				}
				catch (Exception e)
				{
					onError(e);
				}
			} while (askUser());

			return default(T);
		}


		public static void AutoRetryForDurationFinallyAskUser(Action toTry, Action<Exception> onError, Func<bool> askUser,
															  TimeSpan autoRetryDuration,
															  TimeSpan autoRetryInterval)
		{
			toTry.CheckNotNull(nameof(toTry));
			onError.CheckNotNull(nameof(onError));
			askUser.CheckNotNull(nameof(askUser));

			using (AutoRetryPattern pattern = new AutoRetryPattern(toTry, onError, autoRetryDuration, autoRetryInterval))
			{
				if (!pattern.Run())
				{
					// The timed phase failed, so another attempt runs before the user is asked.
					AskUser(toTry, onError, askUser);
				}
			}
		}

		public static void RetryActionNTimes(Action toTry, int times)
		{
			RetryActionNTimes(toTry, times, IgnoreError);
		}

		public static void RetryActionNTimes(Action toTry, int times, Action<Exception> onError)
		{
			if (times <= 0) return;

			// Only the first times - 1 attempts are guarded; with times = 3, two failures reach
			// the callback and a third failure propagates to the caller.
			for (int attempt = 0; attempt < times - 1; attempt++)
			{
				try
				{
					toTry();
					return;
				}
				catch (Exception e)
				{
					onError(e);
				}
			}

			toTry();
		}

		public static T RetryFuncNTimes<T>(Func<T> toTry, int times)
		{
			return RetryFuncNTimes(toTry, times, IgnoreError);
		}

		public static T RetryFuncNTimes<T>(Func<T> toTry, int times, Action<Exception> errorCallback)
		{
			T result;

			if (times <= 0)
			{
				result = default(T);
				return result;
			}

			for (int attempt = 0; attempt < times - 1; attempt++)
			{
				try
				{
					result = toTry();
					return result;
				}
				catch (Exception e)
				{
					errorCallback(e);
				}
			}

			return toTry();
		}

		private static bool TryInternal(Action toTry, Action<Exception> onError)
		{
			try
			{
				toTry();
				return true;
			}
			catch (Exception e)
			{
				onError(e);
				return false;
			}
		}

		private class AutoRetryPattern : IDisposable
		{
			private readonly object padlock = new object();

			private readonly Action toTry;
			private readonly Action<Exception> onError;
			private readonly ITimer timer;
			private readonly IClock clock;
			private readonly DateTime until;
			private readonly ManualResetEvent tickingDone = new ManualResetEvent(false);
			
			private bool done;
			private bool result;

			public AutoRetryPattern(Action toTry, Action<Exception> onError, TimeSpan autoRetryDuration, TimeSpan autoRetryInterval)
			{
				this.toTry = toTry;
				this.onError = onError;

				timer = BaseServiceFactory.CreateStartedTimer(autoRetryInterval);
				clock = BaseServiceFactory.CreateClock();

				until = clock.UtcNow + autoRetryDuration;

				timer.Elapsed += HandleTimerElapsed;
				// Makes the first attempt synchronously, so a quick success finishes before Run is
				// called.
				HandleTimerElapsed(this, EventArgs.Empty);
			}

			public void Dispose()
			{
				timer.Dispose();
				tickingDone.Dispose();
			}

			public bool Run()
			{
				tickingDone.WaitOne();
				return result;
			}

			private void HandleTimerElapsed(object sender, EventArgs e)
			{
				// Ticks can arrive on other threads; the lock and done flag keep attempts serial
				// and stop any work after completion.
				lock (padlock)
				{
					if (done) return;
					if (clock.UtcNow < until)
					{
						if (TryInternal(toTry, onError))
							Done(true);
					}
					else
					{
						Done(false);
					}
				}
			}

			private void Done(bool result)
			{
				this.done = true;
				this.result = result;
				// Unsubscribing stops further attempts, while the timer itself stays alive until
				// Dispose.
				timer.Elapsed -= HandleTimerElapsed;
				this.tickingDone.Set();
			}
		}
	}
}
