/*
 * Builds progress reporters that write job progress and errors to an output writer. A message is
 * written only when the progress value exceeds the last one shown. That last value sits in a
 * static field that CreateNew resets, so it is shared by every reporter made.
 */
using System;
using System.Linq;
using System.Text;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;

namespace Ranorex.AgentExecutor
{
    internal static class ProgressHandler
    {
        private static int lastProgress;

        public static Ranorex.Dex.Common.Types.Progress<JobProgress> CreateNew(IOutputWriter output)
        {
            lastProgress = 0;
            return new Ranorex.Dex.Common.Types.Progress<JobProgress>((JobProgress p) =>
            {
                // Example: updates of 10, 10 and 25 write only 10 and 25; a lower value is never
                // written.
                if (p.MsgProgress.Progress.Value > lastProgress)
                {
                    lastProgress = p.MsgProgress.Progress.Value;
                    var message = $"{p.MsgProgress.Message}: {p.MsgProgress.Progress}";
                    output.Write(message);
                }
            }, (msg, e) =>
            {
                output.Write(GetErrorMessage(msg, e));
            });
        }

        private static string GetErrorMessage(string msg, Exception e)
        {
            var innerMessage = new StringBuilder();
            // An AggregateException contributes one line per inner exception instead of its own
            // combined message.
            if (e is AggregateException)
            {
                (e as AggregateException).InnerExceptions.ToList().ForEach(ie =>
                {
                    innerMessage.AppendLine(ie.Message);
                });
            }
            else
            {
                innerMessage.AppendLine(e.Message);
            }

            return $"{msg} {innerMessage.ToString()}";
        }
    }
}
