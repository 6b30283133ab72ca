using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ranorex.Common.Threading;
using Ranorex.Common.Time;
using Ranorex.Common.Validation;
using Ranorex.Libs.PerformanceLogger;
using static Ranorex.Common.Time.ITimerExtensions;
using ITimer = Ranorex.Common.Time.ITimer;
using static Ranorex.Libs.PerformanceLogger.Performance;

namespace Ranorex.Plugin.DomUpdate
{
    using DateTime = System.DateTime;

    /// <summary>
    /// Polls on a 10 ms timer and runs UpdateMethod when nextUpdateTime has passed. Blocking and
    /// asynchronous triggers both work by rewinding nextUpdateTime.
    /// </summary>
    internal class Updater
    {
        private const int TimedBlock = 45;

        /// <summary>
        /// Resolution to use for the internal time, should be a value that is valid for all system timers
        /// </summary>
        private static readonly TimeSpan Resolution = TimeSpan.FromMilliseconds(10);

        /// <summary>
        /// Upper bound for WaitForPendingUpdate only. Update() waits without a timeout.
        /// </summary>
        private static readonly TimeSpan MaxPendingUpdateWait = TimeSpan.FromSeconds(5);

        private readonly IClock clock;
        private readonly ITimer timer;
        private readonly TimeSpan updateInterval;
        private readonly Locked<List<WaitSignal>> updateWaitSignals = new Locked<List<WaitSignal>>(new List<WaitSignal>());

        /// <summary>
        /// MinValue makes the very first tick run an update.
        /// </summary>
        private DateTime nextUpdateTime = DateTime.MinValue;

        /// <summary>
        /// Whether an update has been requested but not yet started.
        /// Must only be accessed/mutated under the <see cref="updateWaitSignals"/> lock.
        /// </summary>
        private bool pendingRequestedUpdate;

        /// <summary>
        /// Whether the currently running update was triggered by a <see cref="RequestUpdate"/> call.
        /// Lets <see cref="WaitForPendingUpdate"/> avoid blocking when the in-flight update is a
        /// plain time-based tick rather than the one the caller is waiting for.
        /// </summary>
        private bool inFlightIsRequested;

        /// <summary>
        /// Set once the updater has been shut down. Guarded by the <see cref="updateWaitSignals"/> lock.
        /// </summary>
        private bool stopped;

        /// <summary>
        /// Method to invoke on every update
        /// </summary>
        public Action UpdateMethod { private get; set; } = () => { };

        public Updater(IClock clock, Func<TimeSpan, ITimer> timerFactory, TimeSpan updateInterval)
        {
            this.clock = clock;
            timer = timerFactory(Resolution);
            this.updateInterval = updateInterval;
            timer.Elapsed += (s, e) => UpdateInternal();
            timer.Start();
        }

        /// <summary>
        /// Should block until the next update timestamp is reached, call back and return
        /// </summary>
        public void Update()
        {
            var signal = new ManualResetEvent(false);
            // Released only by an update whose start time is later than this, so an update already
            // running does not count.
            var waitSignal = new WaitSignal
            {
                Signal = signal,
                TriggerDate = clock.UtcNow
            };
            using (var writeSignals = updateWaitSignals.Access())
            {
                if (stopped)
                    return;

                // Rewound under the lock so the next tick starts an update.
                nextUpdateTime = clock.UtcNow;
                writeSignals.Value.Add(waitSignal);
            }

            using (ThreadScope(TimedBlock, "updater-wait"))
                signal.WaitOne();
        }

        /// <summary>
        /// Wakes the updater thread up so the next scheduled update runs immediately instead of waiting out the full <c>updateInterval</c>.
        /// Unlike <see cref="Update()"/>, this does not block the caller – the update runs asynchronously on the updater thread.
        /// </summary>
        public void RequestUpdate()
        {
            using (updateWaitSignals.Access())
            {
                nextUpdateTime = clock.UtcNow;
                pendingRequestedUpdate = true;
            }
        }

        /// <summary>
        /// Blocks until the next update that was requested via <see cref="RequestUpdate"/> completes,
        /// so callers can read refreshed state instead of the one from before the change.
        /// Returns immediately when no request is pending, the in-flight update was not requested, or the updater is stopped.
        /// </summary>
        public void WaitForPendingUpdate()
        {
            ManualResetEvent signal;
            using (var writeSignals = updateWaitSignals.Access())
            {
                // Nothing requested or running on request means there is nothing to wait for.
                if (stopped || (!pendingRequestedUpdate && !inFlightIsRequested))
                    return;

                signal = new ManualResetEvent(false);

                writeSignals.Value.Add(new WaitSignal
                {
                    Signal = signal,
                    TriggerDate = clock.UtcNow
                });
            }

            // Bounded so a callback wedged mid-fetch can't stall the calling thread forever.
            using (ThreadScope(TimedBlock, "updater-wait-pending"))
                signal.WaitOne(MaxPendingUpdateWait);
        }

        /// <summary>
        /// Shuts down the updater timer, permanently.
        /// </summary>
        public void StopUpdater()
        {
            using (var writeSignals = updateWaitSignals.Access())
            {
                if (stopped)
                    return;

                stopped = true;
                // Release every blocked caller so none stays stuck after shutdown.
                foreach (var waitSignal in writeSignals.Value)
                    waitSignal.Set();

                writeSignals.Value.Clear();
            }

            // Kept outside the lock. The stopped check ensures Disposed is raised at most once.
            timer.Dispose();
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler<EventArgs> Disposed;

        private void UpdateInternal()
        {
            if (nextUpdateTime > clock.UtcNow)
                return;

            DateTime updateTime;
            using (var writeSignals = updateWaitSignals.Access())
            {
                // Re-check under the lock: RequestUpdate() can rewind nextUpdateTime while
                // the timer thread was waiting on the lock, in which case this tick is stale.
                if (nextUpdateTime > clock.UtcNow)
                    return;

                // MaxValue keeps later ticks from starting a second update while this one runs.
                nextUpdateTime = DateTime.MaxValue;
                updateTime = clock.UtcNow;
                // Record whether this run serves a request. Clearing the pending flag lets
                // requests arriving mid-run schedule another run.
                inFlightIsRequested = pendingRequestedUpdate;
                pendingRequestedUpdate = false;
            }

            try
            {
                using (ThreadScope(TimedBlock, "updater-execute"))
                    UpdateMethod();
            }
            finally
            {
                //Signal all waiting pool-threads that the update is done
                using (var writeSignals = updateWaitSignals.Access())
                {
                    // The strict comparison keeps waiters queued at or after updateTime for the
                    // next run. A waiter at t=100 ms is released by an update that started at
                    // t=105 ms.
                    var toSignal = writeSignals.Value.Where(s => s.TriggerDate < updateTime).ToList();
                    writeSignals.Value.RemoveAll(s => s.TriggerDate < updateTime);

                    foreach (var waitSignal in toSignal)
                        waitSignal.Set();

                    // Reset in the finally block, so a throwing UpdateMethod still releases
                    // waiters and reschedules.
                    inFlightIsRequested = false;

                    // More waiters may have queued up during the update – go again immediately rather than waiting out a full interval.
                    // Never (re)arm a stale timestamp after RequestUpdate(): the next tick must not be pushed out by a full interval again.
                    nextUpdateTime = writeSignals.Value.Count > 0 || pendingRequestedUpdate
                        ? clock.UtcNow
                        : clock.UtcNow + updateInterval;
                }
            }
        }

        private sealed class WaitSignal
        {
            public DateTime TriggerDate;
            public ManualResetEvent Signal;

            public void Set()
            {
                Signal.Set();
            }
        }
    }
}
