using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Dex.Infrastructure.Threading
{
	/// <summary>
	/// Runs the action at most once at a time; a call while it runs gets the given value at once.
	/// </summary>
	public sealed class SingleExecutionBlock<TResult, TArg>
	{
		private readonly Func<TArg, Task<TResult>> action;
		private int running;

		public SingleExecutionBlock(Func<TArg, Task<TResult>> action)
		{
			this.action = action;
		}

		public async Task<TResult> ExecuteAsync(TArg arg, TResult whenBusy)
		{
			if (Interlocked.Exchange(ref running, 1) == 1)
			{
				return whenBusy;
			}

			try
			{
				return await action(arg);
			}
			finally
			{
				Interlocked.Exchange(ref running, 0);
			}
		}
	}
}
