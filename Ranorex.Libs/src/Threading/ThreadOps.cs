using System;
using System.Runtime.InteropServices;
using System.Threading;

using Ranorex.Libs.PerformanceLogger;

namespace Ranorex.Libs.Threading
{
    internal static class ThreadOps
    {
        private static class NativeMethods
        {
            private static bool done = false;

            [DllImport("winmm.dll")]
            private static extern uint timeBeginPeriod(uint uMilliseconds);

            public static void EnsureHighResolutionTimers()
            {
                if (!done)
                {
                    timeBeginPeriod(1);
                    done = true;
                }
            }
        }

        private static readonly string ScopeName = "ThreadOps.TracedSleep";

        /// <summary>
        /// Suspends the current thread for the specified amount of time.
        /// </summary>
        /// <param name="timeout">
        /// The amount of time for which the current thread should sleep.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="timeout"/> represents a negative time value.
        /// </exception>
        public static void TracedSleep(TimeSpan timeout)
        {
            NativeMethods.EnsureHighResolutionTimers();

            using (Performance.ThreadScope(30, ScopeName))
            {
                Thread.Sleep(timeout);
            }
        }

        /// <summary>
        /// Suspends the current thread for the specified amount of time.
        /// </summary>
        /// <param name="millisecondsTimeout">
        /// The number of milliseconds for which the current thread should sleep.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="millisecondsTimeout"/> is negative.
        /// </exception>
        public static void TracedSleep(int millisecondsTimeout)
        {
            NativeMethods.EnsureHighResolutionTimers();

            using (Performance.ThreadScope(30, ScopeName))
            {
                Thread.Sleep(millisecondsTimeout);
            }
        }
    }
}
