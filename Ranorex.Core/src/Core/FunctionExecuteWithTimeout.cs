using NLog;
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;

namespace Ranorex.Core
{
	/// <summary>
	/// Extension to add timeout to function/delegate calls
	/// </summary>
	internal static class FunctionExecuteWithTimeout
	{
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Extension which executes a function and forces a timeout if no result was computed in time.
		/// </summary>
		/// <typeparam name="T">Type of result</typeparam>
		/// <param name="func">Function which needs to be executed</param>
		/// <param name="timeout">Timeout, how long is the function allowed to run.</param>
		/// <exception cref="Ranorex.ApplicationNotRespondingException">When a timeout occurs.</exception>
		internal static T WithTimeout<T>(this Func<T> func, TimeSpan? timeout = null)
		{
			timeout ??= Configuration.Current.Adapter.FunctionExecutionTimeout.TimeSpan;
			if (!Libs.FeatureFlags.FunctionExecutionWithTimeout || !timeout.HasValue || timeout == TimeSpan.MaxValue)
			{
				return func();
			}

			using (var cts = new System.Threading.CancellationTokenSource())
			{
				var task = Task.Run(() => func());
				var completedTask = Task.WhenAny(task, Task.Delay(timeout.Value, cts.Token)).Result;
				if (task == completedTask)
				{
					cts.Cancel(); // cancel task delay
					return task.Result;
				}
				else
				{
					// if we are run in Ranorex the timeout is only logged,
					// since e.g. the recorder might otherwise ignore the exception.
					// everywhere else the timeout is thrown as an exception.
					if (Libs.RanorexEnvironment.IsRanorexApplication)
					{
						logger.Warn(new ApplicationNotRespondingException(
						$"Invocation did not finish within the timeout of '{timeout}'."));
						return default(T);
					}
					throw new ApplicationNotRespondingException($"Invocation did not finish within the timeout of '{timeout}'.");
				}
			}
		}
	}
}
