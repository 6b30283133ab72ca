/*
 * Handles the retry-health-check command by starting the view model's health recheck without
 * awaiting it and reporting success at once. Failures of the recheck are not seen here, and no
 * Error action is produced.
 */
using System;
using System.Threading.Tasks;
using NLog;
using RexAssistant.Core.Services;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    /// <summary>
    /// Handler for RetryHealthCheck commands
    /// </summary>
    public class RetryHealthCheckHandler : ICommandHandler
    {
        private readonly IActionDispatcher _actionDispatcher;
        private readonly IChatbotViewModel _viewModel;
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        public RetryHealthCheckHandler(
            IActionDispatcher actionDispatcher,
            IChatbotViewModel viewModel)
        {
            _actionDispatcher = actionDispatcher ?? throw new ArgumentNullException(nameof(actionDispatcher));
            _viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public Task<(bool Handled, InteropMessage? Response)> HandleAsync(InteropMessage command)
        {
            // Fire-and-forget: asks the ViewModel to re-check backend health.
            _viewModel.RetryHealthCheckAsync();

            // Returns handled true even if the recheck later fails, because the task returned by
            // the view model is never awaited or observed.
            return Task.FromResult<(bool Handled, InteropMessage? Response)>((true, null));
        }
    }
}
