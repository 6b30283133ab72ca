using System;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common.Threading;

namespace Ranorex.Libs.Threading
{
	/// <summary>
	/// Should be used to coalesce multiple actions to execute a single action.
	/// </summary>
	public sealed class CoalescingExecutor
	{
		/// <summary>
		/// Create the buffer.
		/// </summary>
		/// <param name="action">Action when there is work to do</param>
		public CoalescingExecutor(Action action)
		{
			if(action == null)
				throw new ArgumentNullException("action");
			
			state = Locked.From(new State());
			backgroundDelegate = action;
		}
		
		/// <summary>
		/// Is this buffer closed and can accept no further work.
		/// </summary>
		public bool IsClosed { 
			get {
				using (var guard = state.Access()){
					return guard.Value.Closed;
				}
			}
		}
		
		/// <summary>
		/// Tries to execute the action passed in the constructor.
		/// </summary>
		/// <returns>true if the work was accepted, false if the buffer is closed.</returns>
		public bool TryExecute()
		{
			Task task;

			using (var guard = state.Access()) {
				if(guard.Value.Closed)
					return false;
				
				// While a run is in progress, later callers join the same task instead of starting
				// a new one; once it ends, the next call starts a fresh run.
				if (guard.Value.ExecutingTask == null)
					guard.Value.ExecutingTask = Task.Factory.StartNew(backgroundDelegate, CancellationToken.None,TaskCreationOptions.None, TaskScheduler.Default)
							.ContinueWith(CleanupAfterDone, CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
				
				task = guard.Value.ExecutingTask;
			}
			
			// The wait happens outside the lock so that CleanupAfterDone can take the lock and
			// clear the task without a deadlock.
			task.Wait();
			return true;
		}

		/// <summary>
		/// Stops all listening and mark the buffer as closed, will block until the last pending data is drained.
		/// </summary>
		public void Close()
		{
			Task task;

			using (var guard = state.Access()) {
				task = guard.Value.ExecutingTask;
				guard.Value.Closed = true;
				// Clearing the task here means the cleanup of an already running task only clears
				// the field again, which is harmless.
				guard.Value.ExecutingTask = null;
			}
			// A failure in the last run comes out of this wait as an AggregateException.
			task?.Wait();
		}

		private sealed class State
		{
			public Task ExecutingTask;
			public bool Closed;
		}

		private readonly Locked<State> state;

		private readonly Action backgroundDelegate;
		
		private void CleanupAfterDone(Task task)
		{
			using (var guard = state.Access()) {
				// The field is cleared before the exception is rethrown, so a failed run does not
				// block later calls.
				guard.Value.ExecutingTask = null;
			}
			if(task.Exception != null)
				throw new AggregateException(task.Exception);
		}
	}
}
