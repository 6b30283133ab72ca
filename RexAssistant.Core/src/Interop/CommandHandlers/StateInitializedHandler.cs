using System;
using System.Threading.Tasks;
using NLog;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    /// <summary>
    /// Handler for StateInitialized commands.
    /// Receives the state initialization confirmation from React and hides the spinner.
    /// </summary>
    public class StateInitializedHandler : ICommandHandler
    {
        private readonly Action _onStateInitialized;
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        public StateInitializedHandler(Action onStateInitialized)
        {
            _onStateInitialized = onStateInitialized ?? throw new ArgumentNullException(nameof(onStateInitialized));
        }

        /// <summary>
        /// The method is not async, so an exception from the callback is thrown synchronously to
        /// the caller. It is not wrapped in a faulted task.
        /// </summary>
        public Task<(bool Handled, InteropMessage? Response)> HandleAsync(InteropMessage command)
        {
            _logger.Debug("StateInitializedHandler: hideSpinner invoked");

            // Hide the loading spinner
            _onStateInitialized();

            // Always reports Handled true; this command carries no payload check.
            return Task.FromResult<(bool Handled, InteropMessage? Response)>((true, null));
        }
    }
}
