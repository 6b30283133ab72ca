using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;

using Ranorex.Core;
using Ranorex.Core.Recorder;

using TestExecMonitor.ReplayProxy;

namespace TestExecMonitor.ViewModels
{
    /// <summary>
    /// Polls the replay service of one process until it exits and exposes state, settings and
    /// timers for binding. The end action runs once tracking stops.
    /// </summary>
    internal class ProgressDialogViewModel : Ranorex.Mvvm.ViewModel
    {
        public static readonly ProgressDialogViewModel DesignTime = null;

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        // arbitrary boundary tolerance for process clock to precisely close the monitor window
        private static readonly int refreshInterval = Ranorex.Controls.ProgressForm.RefreshUIDelayMs / 4;

        /// <summary>
        /// A poll round thus takes at most refreshInterval plus 1000 ms: the exit wait and two
        /// bounded calls.
        /// </summary>
        private const int ProxyCallTimeoutMs = 500;
        /// <summary>
        /// Ten null states in a row end tracking. One successful state resets the count.
        /// </summary>
        private const int MaxConsecutiveProxyFailures = 10;

        private readonly Process process;
        private readonly Action endAction;
        private readonly List<Stopwatch> allStopWatches = new List<Stopwatch>();
        private readonly Stopwatch activityStopwatch = new Stopwatch();
        private readonly Stopwatch overallStopwatch = new Stopwatch();

        // Remoting calls to ReplayServiceProxy are synchronous and not cancellable. Each
        // call is run on a background thread and bounded by a timeout so a
        // stuck replay service cannot block this observer.
        private readonly BoundedCall<TestMonitorUserSettings> userSettingsCall = new BoundedCall<TestMonitorUserSettings>();
        private readonly BoundedCall<TestExeState> stateCall = new BoundedCall<TestExeState>();

        /// <summary>
        /// A first state whose ModuleId differs from this placeholder restarts the activity watch.
        /// </summary>
        private string currentActivityId = "No ID";
        private TestMonitorUserSettings userSettings = new TestMonitorUserSettings();
        private TestExeState testState;
        private TimeSpan totalExecDuration = TimeSpan.Zero;
        private TimeSpan remainingTimeout = TimeSpan.Zero;

		public TimeSpan TotalExecDuration
		{
			get => totalExecDuration;
			set => SetProperty(ref totalExecDuration, value, nameof(TotalExecDuration));
		}

        public TestExeState TestState
        {
            get => testState;
            set => SetProperty(ref testState, value, nameof(TestState));
        }

        public TestMonitorUserSettings UserSettings
        {
            get => userSettings;
            set => SetProperty(ref userSettings, value, nameof(UserSettings));
        }

        public TimeSpan RemainingTimeout
        {
            get => remainingTimeout;
            set => SetProperty(ref remainingTimeout, value, nameof(RemainingTimeout));
        }

        public ProgressDialogViewModel(Process processToTrack, Action endAction)
        {
            this.endAction = endAction;
            this.process = processToTrack;
            allStopWatches.Add(activityStopwatch);
            allStopWatches.Add(overallStopwatch);
        }

        public void StartTracking()
        {
            // Runs on the caller's synchronization context, so this must be called on the UI
            // thread. It runs even if tracking faulted.
            Task.Run(() => TrackBackgroundProcessAsync(process))
                .ContinueWith(t => endAction(), TaskScheduler.FromCurrentSynchronizationContext());
        }

        private static TestExeState TryGetTestExecutionStatus(ReplayServiceProxy proxy)
        {
            try { return proxy.GetCurrentState(); }
            catch (Exception e) { logger.Error($"Failed to get current test execution status: {e.Message}"); }
            return null;
        }

        /// <summary>
        /// An exception keeps the given settings, but a null from a dead proxy is returned, so
        /// UserSettings can become null.
        /// </summary>
        private static TestMonitorUserSettings GetUserSettings(ReplayServiceProxy proxy, TestMonitorUserSettings defaultUserSettings)
        {
            try { return proxy.GetCurrentUserSettings(); }
            catch (Exception e) { logger.Error($"Failed to get current test execution status: {e.Message}"); }
            return defaultUserSettings;
        }

        /// <summary>
        /// Prevents blocking calls when communicating with the replay process proxy.
        /// Each call is bounded by a timeout; if no answer is returned in time the
        /// last known value is used and the call is awaited again on the next poll.
        /// The tracking ends when the process exits or the proxy keeps failing.
        /// </summary>
        private async Task TrackBackgroundProcessAsync(Process process)
        {
            overallStopwatch.Start();

            var proxy = new ReplayServiceProxy(process.Id);
            var consecutiveProxyFailures = 0;

            // WaitForExit is also the poll delay: it returns true and ends the loop once the
            // process exits.
            while (!process.WaitForExit(refreshInterval))
            {
                UserSettings = await userSettingsCall
                    .CallBoundedAsync(() => GetUserSettings(proxy, UserSettings), UserSettings, ProxyCallTimeoutMs)
                    .ConfigureAwait(false);

                if (process.HasExited)
                    break;

                var state = await stateCall
                    .CallBoundedAsync(() => TryGetTestExecutionStatus(proxy), null, ProxyCallTimeoutMs)
                    .ConfigureAwait(false);
                // Null covers an exception, a service that misses its ping, and a call still
                // running after the timeout.
                if (state == null)
                {
                    if (process.HasExited)
                        break;
                    if (++consecutiveProxyFailures < MaxConsecutiveProxyFailures)
                        continue;

                    logger.Error(
                        $"TrackBackgroundProcessAsync: giving up on process {process.Id} after " +
                        $"{consecutiveProxyFailures} consecutive failed/slow proxy calls; replay service " +
                        "appears permanently unreachable.");
                    break;
                }

                consecutiveProxyFailures = 0;
                TestState = state;

                // Runs before the watches are started or paused. On a new module id it restarts
                // the activity watch and leaves RemainingTimeout unchanged for this poll.
                UpdateStopWatch(state.ModuleId, state.Timeout);

                // start or pause watches by the current test execution state
                if (IsRunning(state))
                    EnsureTimersRunning();
                else
                    EnsureTimersPaused();

                // Excludes time seen as Paused, since the overall watch is stopped then.
                TotalExecDuration = overallStopwatch.Elapsed;
                SetNewBoundsIfNeeded();
            }

            logger.Info(
                $"TrackBackgroundProcessAsync: exiting for process {process.Id} (HasExited={process.HasExited}) " +
                $"after {overallStopwatch.Elapsed}.");
            overallStopwatch.Stop();
        }

        /// <summary>
        /// Applied on every poll while BoundsSet is true. Invoke blocks the polling thread until
        /// the UI thread has moved the window.
        /// </summary>
        private void SetNewBoundsIfNeeded()
        {
            if (UserSettings?.BoundsSet != true)
                // no new position/size set
                return;

            // apply new position/size
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.MainWindow.Left = UserSettings.PositionX;
                Application.Current.MainWindow.Top = UserSettings.PositionY;
                Application.Current.MainWindow.Width = UserSettings.Width;
                Application.Current.MainWindow.Height = UserSettings.Height;
            });
        }

        private void EnsureTimersRunning()
        {
            foreach (var stopWatch in allStopWatches)
            {
                if (!stopWatch.IsRunning)
                    stopWatch.Start();
            }
        }

        private void EnsureTimersPaused()
        {
            foreach (var stopWatch in allStopWatches)
            {
                if (stopWatch.IsRunning)
                    stopWatch.Stop();
            }
        }

        private bool IsRunning(TestExeState state)
        {
            return state.PauseStatus != PauseStatus.Paused;
        }

        private void UpdateStopWatch(string activityId, TimeSpan timeout)
        {
            // reset timer by current activity id changes
            if (currentActivityId != activityId)
            {
                currentActivityId = activityId;
                activityStopwatch.Reset();
                activityStopwatch.Start();
                return;
            }

            // update remaining time (not below zero to avoid unexpected behavior on watch reset)
            var remainingTime = timeout - activityStopwatch.Elapsed;
            // E.g. a timeout of 30 s after 12 s elapsed leaves 18 s; after 35 s it stays at zero.
            RemainingTimeout = remainingTime >= TimeSpan.Zero
                ? remainingTime
                : TimeSpan.Zero;
        }

        // runs one call at a time; a call that takes longer than the timeout is kept
        // in flight and awaited again on the next request instead of being started anew
        private sealed class BoundedCall<T>
        {
            private Task<T> inFlight;

            public async Task<T> CallBoundedAsync(Func<T> call, T fallback, int timeoutMs)
            {
                var task = inFlight ?? (inFlight = Task.Run(call));
                if (await Task.WhenAny(task, Task.Delay(timeoutMs)).ConfigureAwait(false) != task)
                    return fallback;

                // Cleared only on completion, so a slow call's result reaches a later request. A
                // 1.2 s call with 500 ms timeouts gives the fallback twice, then its value.
                inFlight = null;
                return await task.ConfigureAwait(false);
            }
        }
    }
}
