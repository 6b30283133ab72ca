using Ranorex.Core;

namespace Ranorex.Addins
{
	public partial class RxModuleBrowser
	{
		internal static partial class BackgroundUpdateQueue
		{
			/// <summary>
			/// Runs when a queued job ends: drops it from the running jobs (unless a newer job of the
			/// same id replaced it) and hands on to the caller's callback.
			/// </summary>
			private static void OnJobComplete(BackgroundJobContext context, BackgroundJobQueueWorker.JobCallback jobComplete)
			{
				lock (workerSynch)
				{
					BackgroundJobContext job;
					var jobId = (string)context.State;
					if (jobs.TryGetValue(jobId, out job) && job == context)
					{
						jobs.Remove(jobId);
					}
				}

				if (jobComplete != null)
				{
					jobComplete(context);
				}
			}
		}
	}
}
