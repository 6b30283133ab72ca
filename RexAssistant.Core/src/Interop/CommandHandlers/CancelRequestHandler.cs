/*
 * Handles the cancel command from the JavaScript UI. It rejects a non-empty payload, then asks the
 * view model to cancel the in-flight request. Every failure becomes an Error action that is sent
 * through the dispatcher and also returned. Success returns handled with no response. Each error
 * path returns handled false along with the message it already sent.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NLog;
using RexAssistant.Core.Services;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    /// <summary>
    /// Handler for CancelRequest commands
    /// </summary>
    public class CancelRequestHandler : ICommandHandler
    {
        private readonly IActionDispatcher _actionDispatcher;
        private readonly IChatbotViewModel _viewModel;
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        public CancelRequestHandler(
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
                // CancelRequest command has no payload, but if one is provided, it should be empty
                if (command.Payload != null)
                {
                    // Only a JObject with at least one property is rejected. A null payload, an
                    // empty {} or a non-object token such as an array passes on to the cancel
                    // call.
                    var payloadToken = command.Payload as JObject;
                    if (payloadToken != null && payloadToken.Count > 0)
                    {
                        return await SendErrorAsync(
                            "MALFORMED_PAYLOAD",
                            "CancelRequest payload must be empty");
                    }
                }

                // Call ViewModel - throws InvalidOperationException if no active request
                await _viewModel.CancelRequestAsync();

                // No response needed for CancelRequest
                return (Handled: true, Response: null);
            }
            catch (InvalidOperationException opEx)
            {
                _logger.Error(opEx, "CancelRequest handler encountered InvalidOperationException");
                // This case covers the view model's "no active request" exception, and its message
                // goes to the UI as is. The catch below sends a fixed text instead.
                return await SendErrorAsync("VIEWMODEL_ERROR", opEx.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "CancelRequest handler encountered unexpected exception");
                return await SendErrorAsync("HANDLER_ERROR", "Unexpected error processing cancel request");
            }
        }

        /// <summary>
        /// Sends first, then returns the same message, so callers must not dispatch it again. If
        /// sending throws inside the try block, the general catch tries once more with
        /// HANDLER_ERROR. Inside a catch block, the exception leaves HandleAsync.
        /// </summary>
        private async Task<(bool Handled, InteropMessage? Response)> SendErrorAsync(
            string errorCode,
            string errorMessage)
        {
            // The anonymous payload carries the two fields errorCode and errorMessage, named after
            // the parameters.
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
