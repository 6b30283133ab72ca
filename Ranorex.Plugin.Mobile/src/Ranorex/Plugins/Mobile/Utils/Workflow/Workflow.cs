using System;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Libs;

namespace Ranorex.Plugins.Mobile.Utils.Workflow
{
    /// <summary>
    /// Runs two pieces of work side by side within a timeout.
    /// </summary>
    internal static class Workflow
    {
        /// <summary>
        /// Waits for both tasks, or with <paramref name="failEarly"/> until the first one succeeds. A task
        /// that has not ended when the wait ends gets a <see cref="TimeoutException"/> as its error and
        /// keeps its default result.
        /// </summary>
        public static ParallelResult<T1, T2> RunParallel<T1, T2>(TaskSpec<T1> task1, TaskSpec<T2> task2, ITimeSource timeSource,
            TimeSpan timeout, bool failEarly)
        {
            var run1 = Task.Run(task1.Work);
            var run2 = Task.Run(task2.Work);
            var end = timeSource.UtcNow + timeout;
            while (!(run1.IsCompleted && run2.IsCompleted))
            {
                if (failEarly && (run1.Status == TaskStatus.RanToCompletion || run2.Status == TaskStatus.RanToCompletion))
                {
                    break;
                }
                var left = end - timeSource.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    break;
                }
                Task.WaitAny(new Task[] { run1, run2 }, left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
            }
            Collect(run1, task1);
            Collect(run2, task2);
            return new ParallelResult<T1, T2>(task1, task2);
        }

        private static void Collect<T>(Task<T> run, TaskSpec<T> task)
        {
            if (run.Status == TaskStatus.RanToCompletion)
            {
                task.Result = run.Result;
            }
            else if (run.IsFaulted)
            {
                task.Error = run.Exception.InnerExceptions.Count == 1 ? run.Exception.InnerException : run.Exception;
            }
            else
            {
                task.Error = new TimeoutException();
            }
        }
    }
}
