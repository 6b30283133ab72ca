/*
 * Holds Timer references in a static set and locks the set for each add and remove. Registered
 * timers stay reachable, so they are not garbage collected until they are removed.
 */
using System.Collections.Generic;
using System.Threading;

namespace Ranorex.Common.Threading
{
    internal static class TimerManager
    {
        public static void Add(Timer timer)
        {
            lock (timers)
            {
                timers.Add(timer);
            }
        }

        public static void Remove(Timer timer)
        {
            lock (timers)
            {
                timers.Remove(timer);
            }
        }

        private static readonly HashSet<Timer> timers = new HashSet<Timer>();
    }
}
