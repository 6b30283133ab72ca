/*
 * Waits delayTime on the task thread and then runs the base steps, so the condition and the cancel
 * flag are checked only after the wait.
 */
using System;
using Ranorex.Libs.Threading;

namespace Ranorex.Core.Utils.Threading
{
    internal sealed class DelayTask : AsyncTask
    {
        private readonly TimeSpan delayTime;

        public DelayTask(TimeSpan delayTime) : base("DelayTaskThread")
        {
            this.delayTime = delayTime;
        }

        protected override void Execute()
        {
            try
            {
                ThreadOps.TracedSleep(delayTime);
                base.Execute();
            }
            catch (Exception ex)
            {
                // Logs exceptions from the sleep or the base handlers so they do not escape the
                // thread.
                logger.Warn(ex, $"{threadName} failed.");
            }
        }
    }
}
