using System;
using System.Threading.Tasks;
using NLog;
using RexAssistant.Core.Resources;
using RexAssistant.Core.Services;
using RexAssistant.Core.Views;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    /// <summary>
    /// Handler for ReactReady commands.
    /// Receives the CHAT_READY signal from React and triggers chat initialization.
    /// This guarantees InitializeChatAsync is called only after React is
    /// listening for INIT_CHAT — eliminating the double-initialization race condition.
    /// Also sends the initial dock state to React.
    /// </summary>
    public class ReactReadyHandler : ICommandHandler
    {
        private readonly IActionDispatcher _actionDispatcher;
        private readonly IChatbotViewModel _viewModel;
        private readonly RexAssistantPad? _pad;
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        public ReactReadyHandler(IActionDispatcher actionDispatcher, IChatbotViewModel viewModel, RexAssistantPad? pad = null)
        {
            _actionDispatcher = actionDispatcher ?? throw new ArgumentNullException(nameof(actionDispatcher));
            _viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
            _pad = pad;
        }

        public async Task<(bool Handled, InteropMessage? Response)> HandleAsync(InteropMessage command)
        {
            try
            {
                _logger.Debug("ReactReadyHandler: React is ready; firing InitializeChatAsync");

                // The dock-state send starts first and runs while the chat initializes. Without a
                // pad, no dock state is sent at all.
                var dockStateTask = _pad != null ? _pad.SendDockStateAsync() : Task.CompletedTask;

                // Call ViewModel to initialize chat
                await _viewModel.InitializeChatAsync();

                // This line is reached only if InitializeChatAsync succeeded. When initialization
                // throws, this task is never awaited here, so its own failure goes unobserved.
                await dockStateTask;

                return (Handled: true, Response: null);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "ReactReadyHandler: Error calling InitializeChatAsync");

                var errorAction = new InteropMessage
                {
                    Action = "Error",
                    Payload = new
                    {
                        errorCode = "VIEWMODEL_ERROR",
                        errorMessage = ResourceMessages.Interop_InitializationFailed
                    },
                    Timestamp = DateTime.UtcNow
                };
                // The UI gets a fixed resource text, not the exception message. A throw from this
                // dispatch escapes the handler.
                await _actionDispatcher.SendActionAsync(errorAction);

                return (Handled: false, Response: errorAction);
            }
        }
    }
}
