/*
 * Drives a mobile device connection through the ordered states NotConnected, ConnectingToDevice,
 * DeviceConnected, ConnectingToApp and AppConnected, running one transition object per step. A
 * request names a target state, and comparing it with the current state gives the direction. The
 * build-up or clean-up table then yields a queue of transitions that one background worker thread
 * runs in order, updating CurrentState and raising StateChangedEvent after each step. Requests
 * that arrive while a worker runs are queued and started in arrival order; synchronous callers
 * block on a wait handle, and asynchronous ones are told through GotoStateAsyncCompletedEvent.
 * Channel failure events re-enter this machinery to drop back a level.
 */
namespace Ranorex.Plugin.Mobile.Device.State
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Threading;
    using Ranorex.Core.Utils.Threading;
    using Ranorex.Libs.Threading;
    using Ranorex.Plugin.Mobile.Device.State.Transitions;
    using Ranorex.Plugin.Mobile.JalvaLor;
    using Ranorex.Plugin.Mobile.Tools.Android.Monkey;
    using Ranorex.Plugin.Mobile.Utils;

    internal sealed class DeviceStateManager : IDeviceStateManager
    {
        /// <summary>
        /// The initial state of the device state manager.
        /// </summary>
        internal static readonly IDeviceState InitialState = new DeviceState(DeviceStateId.NotConnected);

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Step added to a state id per transition: +1 walks up the build-up table, -1 walks down
        /// the clean-up table.
        /// </summary>
        private const int CountUp = 1;
        private const int CountDown = -1;

        private readonly ITechnologyLimitationSink technologyLimitationSink;

        /// <summary>
        /// Worker thread of the running request, or null when idle; it is written only under
        /// asyncOperationLock, and IsBusy is derived from it.
        /// </summary>
        private Thread executingThread;

        /// <summary>
        /// Serialises starting a worker, queueing a request and finishing a request, so no two
        /// workers run at once.
        /// </summary>
        private readonly object asyncOperationLock = new object();

        /// <summary>
        /// Ensures <see cref="DeviceStateManager.AutoReconnect"/> can only be executed once.
        /// </summary>
        private readonly ExecutionGuard guard = new ExecutionGuard();

        /// <summary>
        /// Keyed by the state a build-up step starts from; each transition moves one level up.
        /// </summary>
        private readonly Dictionary<DeviceStateId, IDeviceStateTransition> buildUpTransitions =
            new Dictionary<DeviceStateId, IDeviceStateTransition>();

        /// <summary>
        /// Keyed by the state a clean-up step starts from, so each transition sits one level higher
        /// than in the build-up table: toAppConnected undoes AppConnected, and toConnecting undoes
        /// ConnectingToDevice. NotConnected has no entry, because nothing lies below it.
        /// </summary>
        private readonly Dictionary<DeviceStateId, IDeviceStateTransition>
            cleanUpTransitions = new Dictionary<DeviceStateId, IDeviceStateTransition>();

        /// <summary>
        /// Requests received while a worker is busy, kept with their error, task id and wait
        /// handle.
        /// </summary>
        private readonly Queue<GotoStateArgs> scheduledGotoStateOperations =
            new Queue<GotoStateArgs>();

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        public event EventHandler<AsyncCompletedEventArgs> GotoStateAsyncCompletedEvent =
            delegate { };

        public event EventHandler<DeviceStateChangedEventArgs> StateChangedEvent = delegate { };

        /// <summary>
        /// All four transitions and the sink are required. Each transition is registered twice:
        /// once for moving up and once for moving back down from the level it reaches.
        /// </summary>
        public DeviceStateManager(
            IDeviceStateTransition toConnecting,
            IDeviceStateTransition toDeviceConnected,
            IDeviceStateTransition toAppConnecting,
            IDeviceStateTransition toAppConnected,
            ITechnologyLimitationSink technologyLimitationSink)
        {
            if (toConnecting == null)
            {
                throw new ArgumentNullException("toConnecting");
            }

            if (toDeviceConnected == null)
            {
                throw new ArgumentNullException("toDeviceConnected");
            }

            if (toAppConnecting == null)
            {
                throw new ArgumentNullException("toAppConnecting");
            }

            if (toAppConnected == null)
            {
                throw new ArgumentNullException("toAppConnected");
            }

            if (technologyLimitationSink == null)
            {
                throw new ArgumentNullException("technologyLimitationSink");
            }

            this.buildUpTransitions[DeviceStateId.NotConnected] = toConnecting;
            this.buildUpTransitions[DeviceStateId.ConnectingToDevice] = toDeviceConnected;
            this.buildUpTransitions[DeviceStateId.DeviceConnected] = toAppConnecting;
            this.buildUpTransitions[DeviceStateId.ConnectingToApp] = toAppConnected;

            this.cleanUpTransitions[DeviceStateId.AppConnected] = toAppConnected;
            this.cleanUpTransitions[DeviceStateId.ConnectingToApp] = toAppConnecting;
            this.cleanUpTransitions[DeviceStateId.DeviceConnected] = toDeviceConnected;
            this.cleanUpTransitions[DeviceStateId.ConnectingToDevice] = toConnecting;

            this.technologyLimitationSink = technologyLimitationSink;

            // Every new manager starts NotConnected with automatic reconnect switched on.
            this.CurrentState = InitialState;
            this.AutoReconnectEnabled = true;
        }

        /// <summary>
        /// Gets the state of the current.
        /// </summary>
        /// <value>The state of the current.</value>
        public IDeviceState CurrentState { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [automatic reconnect enabled].
        /// </summary>
        /// <value><c>true</c> if [automatic reconnect enabled]; otherwise, <c>false</c>.</value>
        public bool AutoReconnectEnabled { get; set; }

        /// <summary>
        /// Gets the error message, if the manager is in an error state.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            get
            {
                // Empty string rather than null when the current state carries no error.
                if (this.CurrentState.Error == null)
                {
                    return string.Empty;
                }
                else
                {
                    return this.CurrentState.Error.Message;
                }
            }
        }

        private bool IsBusy
        {
            get { return executingThread != null; }
        }

        /// <summary>
        /// Drives the manager into a given state.
        /// </summary>
        /// <param name="stateId">New state</param>
        public void GotoState(DeviceStateId stateId)
        {
            this.GotoStateInternal(stateId, null);
        }

        /// <summary>
        /// Drives the manager asynchronously into a given state.
        /// </summary>
        /// <param name="stateId">New state.</param>
        public void GotoStateAsync(DeviceStateId stateId, Guid taskId)
        {
            this.GotoStateAsyncInternal(stateId, null, taskId, null);
        }

        /// <summary>
        /// Only the synchronous path passes a wait handle; asynchronous requests pass null.
        /// </summary>
        private static bool WasCalledSynchroneously(EventWaitHandle waiter)
        {
            return waiter != null;
        }

        /// <summary>
        /// Spaces reconnect attempts so each starts no sooner than ConnectTimeout after the
        /// previous one began. With a 10 s timeout and a 3 s attempt it sleeps 7 s; a 12 s attempt
        /// gives a negative remainder, which Math.Max turns into no sleep.
        /// </summary>
        private static void WaitUntilItsTimeForTheNextAttempt(DateTime startedLastConnectAttemptAt)
        {
            var maxDelayBetweenConnectAttempts = MobilePluginConfig.ConnectTimeout.TimeSpan;
            var durationOfLastAttempt = DateTime.UtcNow - startedLastConnectAttemptAt;
            var remainingDurationUntilNextAttempt = maxDelayBetweenConnectAttempts -
                                                    durationOfLastAttempt;
            ThreadOps.TracedSleep(Math.Max(0, (int)remainingDurationUntilNextAttempt.TotalMilliseconds));
        }

        private static IDeviceStateTransition NextTransition(Queue<IDeviceStateTransition> toExecute)
        {
            if (toExecute.Count > 0)
            {
                return toExecute.Dequeue();
            }

            return null;
        }

        /// <summary>
        /// States below DeviceConnected lose their installed-apps list while the channels and
        /// active app are copied over, so the list never outlives the device connection it was read
        /// from.
        /// </summary>
        private static IDeviceState ClearAppsListIfNotDeviceConnected(IDeviceState source)
        {
            const DeviceStateId deviceConnected = DeviceStateId.DeviceConnected;
            if (source.Id < deviceConnected)
            {
                return new DeviceState(
                    source.Id,
                    source.DeviceChannel,
                    DeviceState.NoApps,
                    source.AppChannel,
                    source.ActiveApp);
            }

            return source;
        }

        private void OnStateChanged(object state)
        {
            this.RaiseStateChangedEvent();
        }

        private void OnGotoStateCompleted(object state)
        {
            var completedEventArgs = state as AsyncCompletedEventArgs;
            this.RaiseGotoStateAsyncCompletedEvent(completedEventArgs);
        }

        /// <summary>
        /// Blocks the caller until the worker signals completion. The completion path raises no
        /// events for this route, so StateChangedEvent is raised here, on the caller's thread,
        /// after the wait, and GotoStateAsyncCompletedEvent is never raised for synchronous
        /// requests. An exception from a transition is not rethrown to the caller.
        /// </summary>
        private void GotoStateInternal(DeviceStateId targetState, Exception error)
        {
            var taskId = Guid.NewGuid();
            var waitHandle = new AutoResetEvent(false);
            this.GotoStateAsyncInternal(targetState, error, taskId, waitHandle);
            waitHandle.WaitOne();
            this.RaiseStateChangedEvent();
        }

        private void GotoStateAsyncInternal(
            DeviceStateId stateId,
            Exception error,
            Guid taskId,
            EventWaitHandle waiter)
        {
            var arguments = new GotoStateArgs(stateId, error, taskId, waiter);

            lock (this.asyncOperationLock)
            {
                logger.Trace(
                    "GotoSateAsyncInternal with target state '{0}' invoked on thread '{1}'.",
                    stateId,
                    Thread.CurrentThread.ManagedThreadId);
                // The request is planned later, against whatever state the running request leaves
                // behind, because the worker computes direction and steps only when it starts.
                if (this.IsBusy)
                {
                    this.scheduledGotoStateOperations.Enqueue(arguments);
                    return;
                }

                // A background thread does not keep the process alive while a transition is
                // pending.
                this.executingThread = new Thread(this.GotoStateAsyncWorker)
                {
                    IsBackground = true,
                    Name = string.Format("DeviceManager GotStateAsync with target: {0}", stateId)
                };
                this.executingThread.Start(arguments);
            }
        }

        private void GotoStateAsyncWorker(object threadStartArg)
        {
            var args = (GotoStateArgs)threadStartArg;
            // Example: from NotConnected to AppConnected, the queue holds the four build-up
            // transitions keyed NotConnected, ConnectingToDevice, DeviceConnected and
            // ConnectingToApp.
            var direction = this.GetDirection(args.TargetState);
            var toExecute = this.GetTransitionsToExecute(args.TargetState, direction);
            IDeviceStateTransition current = NextTransition(toExecute);

            while (current != null)
            {
                try
                {
                    // Each transition receives the current state and returns the next one.
                    // ChangeState then applies the request's error, so a request made after a
                    // channel failure tags every state on its path with that failure.
                    var newState = current.Execute(this.CurrentState, direction);
                    this.ChangeState(newState, args.Error);
                    this.RaiseStateChangedEvent();
                }
                catch (Exception e)
                {
                    logger.Trace("Error occurred during device state transition: " + e);
                    // Build-up stops at the first failure. Clean-up continues, with the state
                    // already stepped down one level, so teardown reaches the target even when a
                    // step fails; a MonkeyAutomationException stops either direction.
                    bool proceed = this.HandleTransitionError(direction, e);

                    if (!proceed)
                    {
                        this.GotoStateAsyncCompleted(e, args.Waiter, args.TaskId);
                        return;
                    }
                }

                current = NextTransition(toExecute);
            }

            this.GotoStateAsyncCompleted(null, args.Waiter, args.TaskId);
        }

        /// <summary>
        /// Runs on the worker thread. Clearing executingThread and starting the next queued request
        /// happen under the same lock that GotoStateAsyncInternal takes, re-entered on this thread,
        /// so a newly arriving request is either queued or starts its own worker, never both.
        /// </summary>
        private void GotoStateAsyncCompleted(Exception exc, EventWaitHandle waiter, Guid taskId)
        {
            lock (this.asyncOperationLock)
            {
                this.executingThread = null;
                logger.Trace("Target state '{0}' reached.", this.CurrentState.Id);

                if (WasCalledSynchroneously(waiter))
                {
                    // The woken synchronous caller raises StateChangedEvent itself.
                    waiter.Set();
                }
                else
                {
                    // Handlers run on the worker thread while asyncOperationLock is held.
                    this.RaiseStateChangedEvent();
                    this.RaiseGotoStateAsyncCompletedEvent(
                        new AsyncCompletedEventArgs(exc, false, taskId));
                }

                // A queued request keeps its own waiter, so its synchronous caller is woken when
                // that request finishes.
                this.StartScheduledGotoState();
            }
        }

        private void StartScheduledGotoState()
        {
            if (this.scheduledGotoStateOperations.Count > 0)
            {
                GotoStateArgs nextArguments = this.scheduledGotoStateOperations.Dequeue();
                this.GotoStateAsyncInternal(
                    nextArguments.TargetState,
                    nextArguments.Error,
                    nextArguments.TaskId,
                    nextArguments.Waiter);
            }
        }

        /// <summary>
        /// Attaches or detaches this manager's failure handlers on whichever of the state's device
        /// and app channels exist; mode selects between the detach and attach actions.
        /// </summary>
        private void UpdateFailureEvents(IDeviceState state, EventOperation mode)
        {
            if (state.DeviceChannel != null)
            {
                mode.Do(
                    () => state.DeviceChannel.FailureEvent -= this.HandleDeviceChannelFailure,
                    () => state.DeviceChannel.FailureEvent += this.HandleDeviceChannelFailure);
            }

            if (state.AppChannel != null)
            {
                mode.Do(
                    () => state.AppChannel.FailureEvent -= this.HandleAppChannelFailure,
                    () => state.AppChannel.FailureEvent += this.HandleAppChannelFailure);
            }
        }

        /// <summary>
        /// Tears the state down to DeviceConnected, keeping the device connection and recording the
        /// failure as the error of the states passed through. The thread that raised the failure
        /// blocks until this is done.
        /// </summary>
        private void HandleAppChannelFailure(object sender, Device.Channels.FailureEventArgs e)
        {
            logger.Info("Application channel failed will go into state device connected.");
            this.GotoStateInternal(DeviceStateId.DeviceConnected, e.Exc);
        }

        /// <summary>
        /// Drops synchronously to NotConnected first, then tries to rebuild the full connection
        /// through AutoReconnect.
        /// </summary>
        private void HandleDeviceChannelFailure(object sender, Device.Channels.FailureEventArgs e)
        {
            logger.Info("Device channel failed will go into state not connected.");
            this.GotoStateInternal(DeviceStateId.NotConnected, e.Exc);
            this.guard.ExecuteOnce(this.AutoReconnect);
        }

        /// <summary>
        /// Each attempt synchronously requests AppConnected and carries the current error forward.
        /// Reaching DeviceConnected is enough to stop, even if the app connection failed; otherwise
        /// the method waits for the next slot. Clearing AutoReconnectEnabled stops it before the
        /// next attempt, and an AutoReconnectAttempts of 0 means no attempt is made.
        /// </summary>
        private void AutoReconnect()
        {
            for (var attempt = 0;
                attempt < MobilePluginConfig.AutoReconnectAttempts && this.AutoReconnectEnabled;
                attempt++)
            {
                logger.Info(
                    "Auto reconnect {0}/{1}",
                    attempt + 1,
                    MobilePluginConfig.AutoReconnectAttempts);
                DateTime startedConnectAttemptAt = DateTime.UtcNow;

                this.GotoStateInternal(DeviceStateId.AppConnected, this.CurrentState.Error);
                if (this.CurrentState.Id >= DeviceStateId.DeviceConnected)
                {
                    break;
                }

                WaitUntilItsTimeForTheNextAttempt(startedConnectAttemptAt);
            }
        }

        private void RaiseGotoStateAsyncCompletedEvent(
            AsyncCompletedEventArgs args)
        {
            this.GotoStateAsyncCompletedEvent(this, args);
        }

        private void RaiseStateChangedEvent()
        {
            this.StateChangedEvent(this, new DeviceStateChangedEventArgs(this.CurrentState));
        }

        /// <summary>
        /// Walks from the current state id to the target one step at a time, collecting the
        /// transition registered for each state passed. This relies on the state ids being
        /// consecutive integers in connection order and on the target lying in the chosen
        /// direction. An equal target gives an empty queue, so the worker completes at once without
        /// changing state. Example: AppConnected down to DeviceConnected queues the clean-up
        /// transitions keyed AppConnected and ConnectingToApp.
        /// </summary>
        private Queue<IDeviceStateTransition> GetTransitionsToExecute(
            DeviceStateId target,
            TransitionDirection direction)
        {
            Dictionary<DeviceStateId, IDeviceStateTransition> executionPlan =
                direction == TransitionDirection.BuildUp
                    ? this.buildUpTransitions
                    : this.cleanUpTransitions;
            var stepSize = direction == TransitionDirection.BuildUp ? CountUp : CountDown;
            var result = new Queue<IDeviceStateTransition>();

            DeviceStateId pos = this.CurrentState.Id;

            while (pos != target)
            {
                result.Enqueue(executionPlan[pos]);
                pos = (DeviceStateId)((int)pos + stepSize);
            }

            return result;
        }

        /// <summary>
        /// An equal target counts as clean-up, which yields no steps.
        /// </summary>
        private TransitionDirection GetDirection(DeviceStateId target)
        {
            if (target <= this.CurrentState.Id)
            {
                return TransitionDirection.CleanUp;
            }

            return TransitionDirection.BuildUp;
        }

        /// <summary>
        /// Swaps CurrentState and moves the failure subscriptions from the old state's channels to
        /// the new state's, so only the current channels trigger recovery. Error is overwritten on
        /// every step. Platform info falls back to the previous state's value when the new state
        /// has none, which keeps it across clean-up transitions that do not set it.
        /// </summary>
        private void ChangeState(IDeviceState newState, Exception error)
        {
            newState = ClearAppsListIfNotDeviceConnected(newState);

            var runtimePlatformInfo = this.CurrentState.RuntimePlatformInfo;

            this.UpdateFailureEvents(this.CurrentState, EventOperation.Remove);

            this.CurrentState = newState;

            this.UpdateFailureEvents(this.CurrentState, EventOperation.AddNoImplicitRemove);
            this.CurrentState.Error = error;
            this.CurrentState.RuntimePlatformInfo = newState.RuntimePlatformInfo ?? runtimePlatformInfo;
        }

        /// <summary>
        /// Checks what to do if there is an error that occurred.
        /// </summary>
        /// <returns>A boolean value indicating whether the remaining transitions should still be executed.</returns>
        private bool HandleTransitionError(
            TransitionDirection direction,
            Exception exc)
        {
            logger.Warn(
                "Device {0} transition failed. Details: {1}",
                direction,
                exc.ToString());
            // Stops either direction, with the device dropped to NotConnected.
            if (exc is MonkeyScript.MonkeyAutomationException)
            {
                // Monkey failed a device connect is not possible anymore.
                this.ChangeState(new DeviceState(DeviceStateId.NotConnected), exc);
                return false;
            }

            if (direction == TransitionDirection.BuildUp)
            {
                // The fallback depends on the state reached before the failing step. A failure
                // while connecting to the device falls back to NotConnected. A failure while
                // connecting to the app falls back to DeviceConnected, keeping the device channel
                // and app list but no app channel. From DeviceConnected the state is left as it
                // is.
                switch (this.CurrentState.Id)
                {
                    case DeviceStateId.NotConnected:
                    case DeviceStateId.ConnectingToDevice:
                        this.ChangeState(new DeviceState(DeviceStateId.NotConnected), exc);
                        break;
                    case DeviceStateId.ConnectingToApp:
                    case DeviceStateId.AppConnected:
                        this.ChangeState(
                            new DeviceState(DeviceStateId.DeviceConnected, this.CurrentState.DeviceChannel, this.CurrentState.RanorexCompatibleApps),
                            exc);
                        break;
                }
            }
            else
            {
                // A failed clean-up step still moves one level down and keeps every channel
                // reference, so the next clean-up transition runs from its expected key. Example:
                // a failure while leaving AppConnected gives ConnectingToApp, whose clean-up entry
                // runs next.
                this.ChangeState(
                    new DeviceState(
                        this.CurrentState.Id - 1,
                        this.CurrentState.DeviceChannel,
                        this.CurrentState.RanorexCompatibleApps,
                        this.CurrentState.AppChannel,
                        this.CurrentState.ActiveApp),
                    exc);
            }

            return direction == TransitionDirection.CleanUp;
        }

        [Serializable]
        private delegate void GotoStateWorkerDelegate(
            DeviceStateId targetState,
            Exception exc,
            Guid taskId,
            EventWaitHandle waiter,
            AsyncOperation asyncOp);

        /// <summary>
        /// Read-only record of one request, passed as the thread start argument or stored in the
        /// queue while busy.
        /// </summary>
        private class GotoStateArgs
        {
            public GotoStateArgs(
                DeviceStateId targetState,
                Exception error,
                Guid taskId,
                EventWaitHandle waiter)
            {
                this.TargetState = targetState;
                this.Error = error;
                this.TaskId = taskId;
                this.Waiter = waiter;
            }

            public DeviceStateId TargetState { get; private set; }

            public Exception Error { get; private set; }

            public Guid TaskId { get; private set; }

            public EventWaitHandle Waiter { get; private set; }
        }
    }
}
