/*
 * Serializes runs of an async action: StartExecute starts one on the thread pool if none runs,
 * otherwise sets a flag that makes the running loop go once more.
 */
using System;
using System.Threading.Tasks;

namespace Ranorex.Dex.Infrastructure.Threading
{
	/// <summary>
	/// Starts the action unless it runs; requests while it runs make it run once more afterwards.
	/// </summary>
	public sealed class ChainOnceExecutionBlock
	{
		private readonly Func<Task> action;
		private readonly object padlock = new object();
		private bool running;
		private bool again;

		public ChainOnceExecutionBlock(Func<Task> action)
		{
			this.action = action;
		}

		public void StartExecute()
		{
			lock (padlock)
			{
				if (running)
				{
					// Any number of calls during one run add just one more run.
					again = true;
					return;
				}
				running = true;
			}

			Task.Run(RunAsync);
		}

		private async Task RunAsync()
		{
			while (true)
			{
				try
				{
					await action();
				}
				catch (Exception e)
				{
					// A failure is logged and the loop still checks for a pending rerun.
					RanorexLog.BackgroundTasks.Failed(e, nameof(ChainOnceExecutionBlock));
				}

				lock (padlock)
				{
					if (!again)
					{
						running = false;
						return;
					}
					again = false;
				}
			}
		}
	}
}
