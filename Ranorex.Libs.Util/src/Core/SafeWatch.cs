using System;

namespace Ranorex.Core
{
    /// <summary>
    ///  Provides functionality to swap between Stopwatch and SafeWatch at compile time
    /// </summary>
    public class SafeWatch
    {
        /// <summary>
        /// Added to make SafeWatch unit testable
        /// </summary>
        private Func<DateTime> GetNow = () => System.DateTime.Now  ;

        /// <summary>
        /// getNow is injectable so a clock can be supplied.
        /// </summary>
        internal SafeWatch(Func<DateTime> getNow) {
            GetNow = getNow;
        }
        internal static SafeWatch StartNew(Func<DateTime> getNow) {
            var sw = new SafeWatch(getNow);
            sw.Start();
            return sw;
        }

        /// <summary>
        /// Default instanitiation - try and ensure not made active until Stop called (equals IsRunning=false)
        /// </summary>
        public SafeWatch():this(() => System.DateTime.Now)
        {
        }

        /// <summary>
        /// Uses wall-clock DateTime.Now, so a clock or daylight-saving change shifts Elapsed and
        /// can even make it negative.
        /// </summary>
        public static SafeWatch StartNew() => StartNew(() => System.DateTime.Now);
        private TimeSpan elapsed = TimeSpan.Zero;
        private bool running;
        DateTime start;

        public TimeSpan Elapsed { get => ElapsedInternal(); }

        /// <summary>
        /// Truncates, e.g. 1.9 ms gives 1.
        /// </summary>
        public long ElapsedMilliseconds { get => ElapsedInternal().Ticks / TimeSpan.TicksPerMillisecond; }

        /// <summary>
        /// These are TimeSpan ticks of 100 ns, not Stopwatch ticks.
        /// </summary>
        public long ElapsedTicks { get => ElapsedInternal().Ticks; }

        public bool IsRunning { get => running; }

        /// <summary>
        /// Also stops the watch.
        /// </summary>
        public void Reset()
        {
            elapsed = TimeSpan.Zero;
            running = false;
        }

        public void Start()
        {
            // Calling Start while running keeps the original start time.
            if (!running)
            {
                start = GetNow();
                running = true;
            }
        }

        public void Stop()
        {
            if (running) {
                // Time adds up across Start and Stop pairs, e.g. runs of 2 s and 3 s give 5 s.
                elapsed = GetNow() - start + elapsed;
                running = false;
            }
        }

        private TimeSpan ElapsedInternal()
        {
            if (!running) return elapsed;

            var now = GetNow();
            return now - start + elapsed;
        }
    }
}
