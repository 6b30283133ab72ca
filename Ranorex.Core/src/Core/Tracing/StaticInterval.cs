/*
 * A fixed snapshot of an interval's elapsed time, start and activity, made by Copy so a queued
 * trace write sees the values from the moment of the trace call rather than a stopwatch that is
 * still running.
 */
using System;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Tracing
{
    internal class StaticInterval : IPerfInterval
    {
        public int ElapsedMs { get; set; }

        public DateTimeOffset EventStart { get; set; }

        public Activity RelatedActivity { get; set; }

        public static StaticInterval Copy(IPerfInterval interval)
        {
            return new StaticInterval()
            {
                ElapsedMs = interval.ElapsedMs,
                EventStart = interval.EventStart,
                RelatedActivity = interval.RelatedActivity,
            };
        }
    }
}
