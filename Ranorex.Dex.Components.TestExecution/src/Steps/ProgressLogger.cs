/*
 * Sends each step message to the NLog log at Info level and to job progress, where the step's
 * interval applies the given percentage. Both overloads reject null input through CheckNotNull
 * before anything is written.
 */
using NLog;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util.Math;

namespace Ranorex.Dex.Components.TestExecution.Steps
{
    internal sealed class ProgressLogger
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly Interval<MsgProgress> interval;
        private readonly ITaskProgress<JobProgress> progress;

        public ProgressLogger(Interval<MsgProgress> interval, ITaskProgress<JobProgress> progress)
        {
            // Both dependencies are checked here, so the Log methods can use them without further
            // checks.
            this.interval = interval.CheckNotNull(nameof(interval));
            this.progress = progress.CheckNotNull(nameof(progress));
        }

        public void Log(string message, int percent)
        {
            message.CheckNotNull(nameof(message));
            logger.Info(message);
            interval.Apply(progress, percent, message);
        }

        public void Log(TestExeState state, int percent)
        {
            state.CheckNotNull(nameof(state));
            logger.Info(state);
            interval.Apply(progress, percent, state);
        }
    }
}
