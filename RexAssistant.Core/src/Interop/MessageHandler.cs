/*
 * Receives raw JSON from the web view, checks it step by step, and routes each command to the
 * handler registered under its name. Handlers are registered beforehand into a map keyed by
 * command name, and a later registration under the same name replaces the earlier one. Every
 * rejected or failed message is answered with an Error action, built here and sent through the
 * injected dispatcher. Failures while sending those errors are only logged, so reporting problems
 * are not passed back to the caller.
 */
using NLog;
using Newtonsoft.Json;
using RexAssistant.Core.Interop.CommandHandlers;
using RexAssistant.Core.Resources;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RexAssistant.Core.Interop
{
    public class MessageHandler
    {
        private readonly Dictionary<string, ICommandHandler> _handlers;
        private readonly IActionDispatcher _actionDispatcher;
        private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public MessageHandler(IActionDispatcher actionDispatcher)
        {
            _actionDispatcher = actionDispatcher ?? throw new ArgumentNullException(nameof(actionDispatcher));
            // Command lookup ignores case, so a command sent as "Foo" finds a handler registered
            // as "foo".
            _handlers = new Dictionary<string, ICommandHandler>(StringComparer.OrdinalIgnoreCase);
        }

        public void RegisterHandler(string commandType, ICommandHandler handler)
        {
            if (string.IsNullOrEmpty(commandType))
                throw new ArgumentException("Command type cannot be empty", nameof(commandType));

            if (handler == null)
                throw new ArgumentNullException(nameof(handler));

            _handlers[commandType] = handler;
        }

        public async Task OnWebMessageReceivedAsync(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                await SendErrorAsync("MALFORMED_PAYLOAD", ResourceMessages.Interop_MessageEmpty);
                return;
            }

            try
            {
                var message = JsonConvert.DeserializeObject<InteropMessage>(json);

                if (message == null)
                {
                    await SendErrorAsync("MALFORMED_PAYLOAD", ResourceMessages.Interop_MessageDeserializationFailed);
                    return;
                }

                if (!message.IsValid())
                {
                    await SendErrorAsync("INVALID_COMMAND", ResourceMessages.Interop_MessageInvalidStructure);
                    return;
                }

                // IsValid already guarantees exactly one field is set, so this rejects the
                // remaining case: a message that carries an Action instead of a Command.
                if (string.IsNullOrEmpty(message.Command))
                {
                    await SendErrorAsync("INVALID_COMMAND", ResourceMessages.Interop_ExpectedCommandMessage);
                    return;
                }

                string commandType = message.Command ?? "Unknown";
                _logger.Debug($"← Command: {commandType}");

                if (!_handlers.TryGetValue(message.Command, out var handler))
                {
                    await SendErrorAsync("INVALID_COMMAND", string.Format(ResourceMessages.Interop_UnknownCommand, message.Command));
                    return;
                }

                // Handlers return (handled, response). Only an unhandled result with a non-null
                // response is forwarded, unchanged, through the dispatcher; the response of a
                // handled result is not sent. Exceptions thrown by the handler or by this send
                // land in the generic catch below.
                var (handled, errorMessage) = await handler.HandleAsync(message);

                if (!handled && errorMessage != null)
                    await _actionDispatcher.SendActionAsync(errorMessage);
            }
            catch (JsonException ex)
            {
                _logger.Error(ex, "MessageHandler encountered JSON deserialization error");
                await SendErrorAsync("MALFORMED_PAYLOAD", ResourceMessages.Interop_InvalidJson, ex.Message);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "MessageHandler encountered unexpected exception");
                // Any other exception, including one thrown by a handler or by a string.Format
                // above, is reported to the page under this code with a generic message.
                await SendErrorAsync("HANDLER_TIMEOUT", ResourceMessages.Interop_UnexpectedError);
            }
        }

        private async Task SendErrorAsync(string errorCode, string errorMessage, string context = null)
        {
            var errorAction = new InteropMessage
            {
                Action = "Error",
                Payload = new
                {
                    errorCode = errorCode,
                    message = errorMessage,
                    context = context
                },
                Timestamp = DateTime.UtcNow
            };

            // Send failures are logged and swallowed here, because this method is also called from
            // the catch blocks above, where a throw would escape to the caller.
            try
            {
                await _actionDispatcher.SendActionAsync(errorAction);
            }
            catch (Exception sendEx)
            {
                _logger.Error(sendEx, "Failed to send error action to React");
            }
        }
    }
}
