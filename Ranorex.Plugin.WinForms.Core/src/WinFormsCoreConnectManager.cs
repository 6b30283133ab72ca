/*
 * Starts connect attempts for a process on long-running tasks and keeps one in-flight attempt per
 * process id. It allows at most four attempts at once and backs off non-waiting callers after
 * failures. TryEnsureConnected checks the cooldown, then TryEnsureConnecting reuses or starts a
 * task under connectLock. RunConnect calls the supplied delegate and updates the shared failure
 * and limitation maps, which the next caller reads. Waiting callers block up to the default
 * timeout and get either success or a limitation. Non-waiting callers only trigger an attempt and
 * get false on every path.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Runs connect attempts on dedicated threads with at most one in-flight connect per process,
    /// and backs off further attempts after failures.
    /// </summary>
    internal static class WinFormsCoreConnectManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Per-process failure history that drives the backoff; an entry is removed on success, and
        /// all entries are cleared when trimming runs.
        /// </summary>
        private static readonly ConcurrentDictionary<int, FailedConnectInfo> failedConnects =
            new ConcurrentDictionary<int, FailedConnectInfo>();
        /// <summary>
        /// Limitation reported by the last failed attempt of each process, handed to a waiting
        /// caller at most once through TakeLimitation.
        /// </summary>
        private static readonly ConcurrentDictionary<int, TechnologyLimitation> lastLimitations =
            new ConcurrentDictionary<int, TechnologyLimitation>();

        /// <summary>
        /// The cooldown starts at 3 s and doubles with each consecutive failure, up to 5 minutes.
        /// </summary>
        private const long baseFailedConnectCooldownMs = 3000;
        private const long maxFailedConnectCooldownMs = 300000; // 5 minutes

        /// <summary>
        /// Milliseconds from the monotonic stopwatch counter, so cooldowns don't shift when the
        /// wall clock changes.
        /// </summary>
        private static long NowMs()
        {
            return Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000);
        }

        /// <summary>
        /// One failure gives 3000 ms; two give 3000·2 = 6000; seven give 3000·64 = 192000; eight
        /// would give 384000 and are capped at 300000. Clamping the exponent at 30 keeps the shift
        /// and the product inside long range for very large counts.
        /// </summary>
        private static long ComputeFailedConnectCooldownMs(int consecutiveFailures)
        {
            if (consecutiveFailures <= 1)
                return baseFailedConnectCooldownMs;
            var exponent = Math.Min(consecutiveFailures - 1, 30);
            var scaled = baseFailedConnectCooldownMs * (1L << exponent);
            return Math.Min(scaled, maxFailedConnectCooldownMs);
        }

        internal delegate ConnectResult ConnectDelegate(nint hwnd, int processId);

        internal sealed class ConnectResult
        {
            internal bool Success;
            /// <summary>
            /// Terminal failures pass no limitation to a waiting caller.
            /// </summary>
            internal bool Terminal;
            internal TechnologyLimitation Limitation;
        }

        private sealed class FailedConnectInfo
        {
            internal long LastFailureMs;
            internal int ConsecutiveFailures;
        }

        /// <summary>
        /// Guards connectTasks and the thread-cap check, so two callers can't both start a task for
        /// the same process.
        /// </summary>
        private static readonly object connectLock = new object();
        private static readonly Dictionary<int, Task<ConnectResult>> connectTasks =
            new Dictionary<int, Task<ConnectResult>>();

        /// <summary>
        /// Once more than this many processes have tasks, completed tasks are pruned and all
        /// backoff state is reset.
        /// </summary>
        private const int MaxTrackedProcesses = 256;
        private const int MaxConcurrentConnectThreads = 4;
        /// <summary>
        /// Counts running RunConnect calls; it is raised under the lock and lowered in RunConnect's
        /// finally block.
        /// </summary>
        private static int activeConnectThreads;

        internal static bool TryEnsureConnected(
            IntPtr hwnd,
            int processId,
            bool allowWait,
            ConnectDelegate connect,
            out TechnologyLimitation limitation)
        {
            limitation = null;

            // The cooldown applies only to non-waiting callers; a caller that allows waiting
            // always gets a new or shared attempt, subject to the thread cap.
            if (!allowWait && failedConnects.TryGetValue(processId, out var info))
            {
                var elapsed = NowMs() - Interlocked.Read(ref info.LastFailureMs);
                var cooldown = ComputeFailedConnectCooldownMs(info.ConsecutiveFailures);
                if (elapsed < cooldown)
                    return false;
            }

            // False here means the thread cap is full: no attempt starts and no limitation is set.
            if (!TryEnsureConnecting(hwnd, processId, connect, out var task))
                return false;
            // A non-waiting caller only starts or joins an attempt and reports not connected yet.
            if (!allowWait)
                return false;

            try
            {
                // Waits at most the default timeout; a faulted task throws AggregateException
                // here, which is ignored because the state checks below handle it.
                task.Wait(WinFormsCoreFlavorElement.DefaultTimeout);
            }
            catch (AggregateException)
            {
            }

            if (task.IsCompleted && !task.IsFaulted && !task.IsCanceled)
            {
                var res = task.Result;
                if (res != null && res.Success)
                    return true;
                // A non-terminal failure prefers the limitation carried by its result and falls
                // back to the one stored for the process.
                if (res != null && !res.Terminal)
                    limitation = res.Limitation ?? TakeLimitation(processId);
            }
            else
            {
                // On timeout the task keeps running in connectTasks, and the caller gets any
                // limitation left by an earlier failure.
                limitation = TakeLimitation(processId);
            }

            return false;
        }

        private static bool TryEnsureConnecting(
            IntPtr hwnd,
            int processId,
            ConnectDelegate connect,
            out Task<ConnectResult> task)
        {
            lock (connectLock)
            {
                // An unfinished task for the process is shared; a finished task is replaced, so
                // every call after completion starts a new connect.
                if (connectTasks.TryGetValue(processId, out task) && !task.IsCompleted)
                    return true;

                if (Volatile.Read(ref activeConnectThreads) >= MaxConcurrentConnectThreads)
                {
                    task = null;
                    return false;
                }

                TrimTrackedProcessesIfNeeded_NoLock();

                // The counter is raised before the task starts so concurrent callers see the slot
                // as taken; LongRunning gives the connect its own thread instead of a pool thread.
                Interlocked.Increment(ref activeConnectThreads);
                task = Task.Factory.StartNew(
                    () => RunConnect(hwnd, processId, connect),
                    CancellationToken.None,
                    TaskCreationOptions.LongRunning,
                    TaskScheduler.Default);
                connectTasks[processId] = task;
                return true;
            }
        }

        private static ConnectResult RunConnect(IntPtr hwnd, int processId, ConnectDelegate connect)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                // A null result counts as a plain non-terminal failure without a limitation.
                var res = connect(hwnd, processId) ?? new ConnectResult();
                sw.Stop();
                if (res.Success)
                {
                    // Success resets the backoff and discards any stale limitation.
                    failedConnects.TryRemove(processId, out _);
                    lastLimitations.TryRemove(processId, out _);
                    logger.Debug(
                        $"[WinFormsCoreConnectTiming] pid={processId} connected in {sw.ElapsedMilliseconds}ms (dedicated thread, off UI).");
                    return res;
                }

                if (res.Limitation != null)
                    lastLimitations[processId] = res.Limitation;

                RecordFailure(processId, sw.ElapsedMilliseconds, res.Terminal, "no proxy");
                return res;
            }
            catch (Exception ex)
            {
                sw.Stop();
                // An exception is recorded as a non-terminal failure named by its type, and an
                // empty result is returned so the task completes instead of faulting.
                RecordFailure(processId, sw.ElapsedMilliseconds, terminal: false, reason: ex.GetType().Name);
                return new ConnectResult();
            }
            finally
            {
                // Runs on every path, so the slot in the thread cap is always freed.
                Interlocked.Decrement(ref activeConnectThreads);
            }
        }

        private static void RecordFailure(int processId, long elapsedMs, bool terminal, string reason)
        {
            // A first failure creates a count of 1; later failures refresh the timestamp and raise
            // the count, which the next cooldown check reads.
            var info = failedConnects.AddOrUpdate(
                processId,
                _ => new FailedConnectInfo { LastFailureMs = NowMs(), ConsecutiveFailures = 1 },
                (_, existing) =>
                {
                    Interlocked.Exchange(ref existing.LastFailureMs, NowMs());
                    existing.ConsecutiveFailures++;
                    return existing;
                });
            var cooldown = ComputeFailedConnectCooldownMs(info.ConsecutiveFailures);
            logger.Debug(
                $"[WinFormsCoreConnectTiming] pid={processId} connect FAILED after {elapsedMs}ms (dedicated thread, off UI): {reason}. " +
                $"terminal={terminal}, consecutiveFailures={info.ConsecutiveFailures}, next probe backed off {cooldown / 1000.0:F0}s.");
        }

        private static TechnologyLimitation TakeLimitation(int processId)
        {
            // Removes the entry as it reads it, so a stored limitation is reported at most once.
            return lastLimitations.TryRemove(processId, out var limitation) ? limitation : null;
        }

        /// <summary>
        /// The caller must hold connectLock.
        /// </summary>
        private static void TrimTrackedProcessesIfNeeded_NoLock()
        {
            if (connectTasks.Count <= MaxTrackedProcesses)
                return;

            var completed = new List<int>();
            foreach (var kvp in connectTasks)
            {
                if (kvp.Value.IsCompleted)
                    completed.Add(kvp.Key);
            }

            // Only completed tasks are dropped; in-flight tasks stay so callers still share them.
            foreach (var pid in completed)
                connectTasks.Remove(pid);

            // Wipes backoff and limitation state for every process, so processes still in cooldown
            // may be probed again at once.
            failedConnects.Clear();
            lastLimitations.Clear();
        }
    }
}
