/*
 * Marks a possibly nested scope on the current thread during which PerfTracing skips all tracing.
 * Only entering the outermost scope restarts the thread's shared interval and only leaving it
 * stops the interval, so LatestInterval covers the whole outer scope. Count and interval are per
 * thread.
 */
using System;

namespace Ranorex.Core.Tracing
{
    public sealed class PerfTimerContext : IDisposable
    {
        [ThreadStatic]
        private static int nestCount;
        [ThreadStatic]
        private static PerfInterval interval;

        public PerfTimerContext()
        {
            if (nestCount == 0)
            {
                if (interval == null)
                {
                    interval = PerfInterval.Start();
                }

                interval.Restart();
            }

            nestCount++;
        }

        public void Dispose()
        {
            // Clamped at zero, so extra Dispose calls cannot drive the count negative.
            nestCount = Math.Max(0, nestCount - 1);
            if (nestCount == 0)
            {
                interval.Stop();
            }
        }

        public static bool IsActive => nestCount > 0;

        public static IPerfInterval LatestInterval => interval;
    }
}
