/*
 * Handles the clear-chat command from the JavaScript UI. An empty or absent payload goes through
 * to the view model's clear, and a payload object with any property is refused as
 * MALFORMED_PAYLOAD. A view-model InvalidOperationException is reported with its own message, and
 * any other exception with a fixed text. Each error path sends an Error action through the
 * dispatcher and returns it with handled false. Success returns handled true and no response.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NLog;
using RexAssistant.Core.Services;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    /// <summary>
    /// Handler for ClearChat commands
    /// </summary>
    public class ClearChatHandler : ICommandHandler
    {
        private readonly IActionDispatcher _actionDispatcher;
        private readonly IChatbotViewModel _viewModel;
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        public ClearChatHandler(
            IActionDispatcher actionDispatcher,
            IChatbotViewModel viewModel)
        {
            _actionDispatcher = actionDispatcher ?? throw new ArgumentNullException(nameof(actionDispatcher));
            _viewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        }

        public async Task<(bool Handled, InteropMessage? Response)> HandleAsync(InteropMessage command)
        {
            try
            {
                // ClearChat command has no payload, but if one is provided, it should be empty
                if (command.Payload != null)
                {
                    var payloadToken = command.Payload as JObject;
                    // For example {"x":1} fails here, while {} or null continues to the clear
                    // call.
                    if (payloadToken != null && payloadToken.Count > 0)
                    {
                        return await SendErrorAsync(
                            "MALFORMED_PAYLOAD",
                            "ClearChat payload must be empty");
                    }
                }

                // Call ViewModel
                await _viewModel.ClearChatAsync();

                // No response needed for ClearChat
                return (Handled: true, Response: null);
            }
            catch (InvalidOperationException opEx)
            {
                _logger.Error(opEx, "ClearChat handler encountered InvalidOperationException");
                // The exception text is passed through to the UI verbatim.
                return await SendErrorAsync("VIEWMODEL_ERROR", opEx.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "ClearChat handler encountered unexpected exception");
                // A fixed message is used here so unexpected exception details stay in the log
                // only.
                return await SendErrorAsync("HANDLER_ERROR", "Unexpected error processing clear chat");
            }
        }

        /// <summary>
        /// The error is dispatched before the method returns, so a caller holding the returned
        /// message already has it sent.
        /// </summary>
        private async Task<(bool Handled, InteropMessage? Response)> SendErrorAsync(
            string errorCode,
            string errorMessage)
        {
            var errorAction = new InteropMessage
            {
                Action = "Error",
                Payload = new
                {
                    errorCode,
                    errorMessage
                },
                Timestamp = System.DateTime.UtcNow
            };

            await _actionDispatcher.SendActionAsync(errorAction);

            // Return the error response to indicate command was handled with an error
            return (Handled: false, Response: errorAction);
        }
    }
}
