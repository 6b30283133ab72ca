/*
 * Measures one timed event: it records the wall-clock start, the activity current on the creating
 * thread, and a Stopwatch for elapsed time. Instances come only from Start; Restart reuses one for
 * a new event, while Stop and Resume pause and continue the stopwatch without moving the start
 * time. ElapsedMs truncates to whole milliseconds.
 */
using System;
using System.Diagnostics;
using Ranorex.Core.Reporting;

namespace Ranorex.Core.Tracing
{
    public class PerfInterval : IPerfInterval
    {
        private Stopwatch timer;
        private DateTimeOffset start;
        private Activity relatedActivity;

        private PerfInterval()
        {
        }

        public static PerfInterval Start()
        {
            return new PerfInterval
            {
                start = DateTimeOffset.Now,
                timer = Stopwatch.StartNew(),
                relatedActivity = ActivityStack.Current
            };
        }

        public int ElapsedMs => (int)timer.ElapsedMilliseconds;

        public DateTimeOffset EventStart => start;

        public Activity RelatedActivity => relatedActivity;

        public void Restart()
        {
            start = DateTimeOffset.Now;
            timer.Restart();
            relatedActivity = ActivityStack.Current;
        }

        public void Stop() => timer.Stop();

        public void Resume() => timer.Start();
    }
}
