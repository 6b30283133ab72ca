/*
 * Handles the send-message command. The JSON payload is checked before the view model sends the
 * text, and each check that fails becomes an Error action sent through the dispatcher and returned
 * with handled false. The checks run in order: payload present, payload is an object, text
 * non-empty, text within the length limit. A view-model InvalidOperationException is reported with
 * its message, and any other exception with a fixed text.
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
    /// Handler for SendMessage commands
    /// </summary>
    public class SendMessageHandler : ICommandHandler
    {
        private readonly IActionDispatcher _actionDispatcher;
        private readonly IChatbotViewModel _viewModel;
        /// <summary>
        /// This is the upper bound checked below; a 2000-character text is accepted, and one of
        /// 2001 characters is rejected as TEXT_TOO_LONG.
        /// </summary>
        private const int MaxTextLength = 2000;
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        public SendMessageHandler(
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
                // Validate payload exists
                if (command.Payload == null)
                {
                    return await SendErrorAsync(
                        "MALFORMED_PAYLOAD",
                        "Payload is required");
                }

                // Use typed payload access
                var payloadToken = command.Payload as JObject;
                // Arrays or bare values land here. For example, a payload of "hi" instead of
                // {"text":"hi"} is refused.
                if (payloadToken == null)
                {
                    return await SendErrorAsync(
                        "MALFORMED_PAYLOAD",
                        "Payload must be a JSON object");
                }

                // This gives null when the "text" property is missing, and the next check reports
                // that as EMPTY_MESSAGE.
                var text = payloadToken.Value<string>("text");

                // Empty message validation
                if (string.IsNullOrEmpty(text))
                {
                    // Only null or "" are caught, so a whitespace-only text such as " " passes
                    // validation.
                    return await SendErrorAsync(
                        "EMPTY_MESSAGE",
                        "Message cannot be empty");
                }

                // Length validation
                if (text.Length > MaxTextLength)
                {
                    // Length counts UTF-16 code units, so characters outside the basic plane count
                    // as two toward the limit.
                    return await SendErrorAsync(
                        "TEXT_TOO_LONG",
                        $"Message cannot exceed {MaxTextLength} characters");
                }

                // Call ViewModel - throws InvalidOperationException if CanSendMessage is false
                await _viewModel.SendMessageAsync(text, CancellationToken.None);

                // No response needed for SendMessage
                return (Handled: true, Response: null);
            }
            catch (InvalidOperationException opEx)
            {
                _logger.Error(opEx, "SendMessage handler encountered InvalidOperationException");
                // For example, the view model refusing a send while it cannot accept one reaches
                // the UI with that exception's message.
                return await SendErrorAsync("VIEWMODEL_ERROR", opEx.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "SendMessage handler encountered unexpected exception");
                return await SendErrorAsync("HANDLER_ERROR", "Unexpected error processing message");
            }
        }

        /// <summary>
        /// Sends the Error action and returns the same instance, marking the command as not
        /// handled.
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
