/*
 * Tracks a pad's lifecycle as a one-way state machine: Initializing, then Initialized, then
 * Disposing, then Disposed. MarkInitialized and MarkDisposing move forward only from the state
 * just before their target and otherwise leave the state unchanged. MarkDisposed applies from any
 * state. The two flags let callers gate work on the current state.
 */
using NLog;

namespace RexAssistant.Core.Services
{
    public class PadLifecycleManager
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        public enum LifecycleState
        {
            Initializing,
            Initialized,
            Disposing,
            Disposed
        }

        /// <summary>
        /// Starts in Initializing, so MarkInitialized must run before IsOperational can become
        /// true.
        /// </summary>
        private LifecycleState _currentState = LifecycleState.Initializing;

        public LifecycleState CurrentState
        {
            get => _currentState;
            // Private, so the Mark methods are the only way to change state; assigning the current
            // value again is a no-op and logs nothing.
            private set
            {
                if (_currentState != value)
                {
                    Logger.Debug($"Pad lifecycle transition: {_currentState} → {value}");
                    _currentState = value;
                }
            }
        }

        public void MarkInitialized()
        {
            if (CurrentState == LifecycleState.Initializing)
            {
                CurrentState = LifecycleState.Initialized;
                Logger.Info("Pad initialized successfully");
            }
            else
            {
                Logger.Warn($"Attempted to mark initialized from state {CurrentState}; ignoring");
            }
        }

        /// <summary>
        /// Skipped without a log from any state but Initialized, so a second call, or a call before
        /// initialization, changes nothing.
        /// </summary>
        public void MarkDisposing()
        {
            if (CurrentState == LifecycleState.Initialized)
            {
                CurrentState = LifecycleState.Disposing;
                Logger.Debug("Pad entered disposing state");
            }
        }

        /// <summary>
        /// Unconditional: it may jump straight from Initializing or Initialized to Disposed,
        /// skipping Disposing.
        /// </summary>
        public void MarkDisposed()
        {
            CurrentState = LifecycleState.Disposed;
            Logger.Info("Pad disposal complete");
        }

        public bool IsOperational => CurrentState == LifecycleState.Initialized;
        /// <summary>
        /// True for both Disposing and Disposed, so it stays true once disposal has begun.
        /// </summary>
        public bool IsDisposing => CurrentState == LifecycleState.Disposing || CurrentState == LifecycleState.Disposed;
    }
}
