using System;
using Ranorex.Common.Threading;
using Ranorex.Common.Validation;

namespace Ranorex.Libs.Threading
{
	/// <summary>
	/// A type that will execute the specified callback at most once.
	/// </summary>
	internal sealed class ExecuteOnce
	{
		private Locked<Action> toExecute;
		private bool wasExecuted;

		/// <summary>
		/// Create the type.
		/// </summary>
		/// <param name="toExecute">Action that should only be executed once.</param>
		public ExecuteOnce(Action toExecute)
		{
			this.toExecute = new Locked<Action>(toExecute.CheckNotNull("toExecute"));
		}

		/// <summary>
		/// Executes the callback if it was not executed before.
		/// </summary>
		public void Execute() {
			
			using (var guard = toExecute.Access())
			{
				// The flag is read and set under the lock, so concurrent callers see at most one
				// run.
				if (!wasExecuted) {
					guard.Value();
					// The flag is set only after a successful call; if the action throws, the next
					// Execute runs it again.
					wasExecuted = true;
				}
			}
		}
	}
}
