/*
 * Reports a job step through an ITaskProgress: the step's message and 0..100 progress go through
 * the interval's CalcRootValue and are wrapped in a JobProgress, with either an empty or the
 * supplied test state.
 */
using Ranorex.Common;
using Ranorex.Dex.Common.Util.Math;

namespace Ranorex.Dex.Common.Types.Progress
{
  public static class MsgProgressExtensions
  {
    public static void Apply(this Interval<MsgProgress> interval, ITaskProgress<JobProgress> pr, int progress, string message)
    {
      var m = interval.CalcRootValue(MsgProgress.From(message, progress));
      pr.Report(new JobProgress(m, new TestExeState()));
    }

    public static void Apply(this Interval<MsgProgress> interval, ITaskProgress<JobProgress> pr, int progress, TestExeState state)
    {
      var m = interval.CalcRootValue(MsgProgress.From(state.ItemText, progress));
      pr.Report(new JobProgress(m, state));
    }
  }
}
