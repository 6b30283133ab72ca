/*
 * Handles the retry-message command from the JavaScript UI. Any non-empty payload object is
 * refused, and otherwise the view model is asked to resend the last failed message. A view-model
 * InvalidOperationException, such as there being nothing to retry, is reported with its message.
 * Other exceptions get a fixed text. Errors are sent as Error actions through the dispatcher and
 * returned with handled false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NLog;
using RexAssistant.Core.Services;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    /// <summary>
    /// Handler for RetryMessage commands
    /// </summary>
    public class RetryMessageHandler : ICommandHandler
    {
        private readonly IActionDispatcher _actionDispatcher;
        private readonly IChatbotViewModel _viewModel;
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        public RetryMessageHandler(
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
                // RetryMessage command has no payload, but if one is provided, it should be empty
                if (command.Payload != null)
                {
                    // A payload that is not a JObject gives null here and so is not rejected; only
                    // an object with properties, like {"id":1}, fails.
                    var payloadToken = command.Payload as JObject;
                    if (payloadToken != null && payloadToken.Count > 0)
                    {
                        return await SendErrorAsync(
                            "MALFORMED_PAYLOAD",
                            "RetryMessage payload must be empty");
                    }
                }

                // Call ViewModel - throws InvalidOperationException if no failed message
                await _viewModel.RetryMessageAsync(CancellationToken.None);

                // No response needed for RetryMessage
                return (Handled: true, Response: null);
            }
            catch (InvalidOperationException opEx)
            {
                _logger.Error(opEx, "RetryMessage handler encountered InvalidOperationException");
                // The view model's own message is forwarded, so the UI sees the reason the retry
                // was refused.
                return await SendErrorAsync("VIEWMODEL_ERROR", opEx.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "RetryMessage handler encountered unexpected exception");
                return await SendErrorAsync("HANDLER_ERROR", "Unexpected error processing retry message");
            }
        }

        /// <summary>
        /// Dispatches the Error action and then returns it. If dispatch throws from inside a catch
        /// block, that exception propagates out of HandleAsync.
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
