/*
 * Handles window commands from the JavaScript UI by reading a mode from the payload and running
 * the matching undock, redock or close on the pad window controller. The controller call is
 * marshalled to the WPF dispatcher thread and awaited, so its exceptions come back here. An
 * unknown mode or any exception becomes an Error action sent through the dispatcher and returned
 * with handled false.
 */
using System;
using System.Threading.Tasks;
using NLog;
using RexAssistant.Core.Resources;
using RexAssistant.Core.Views;

namespace RexAssistant.Core.Interop.CommandHandlers
{
    /// <summary>
    /// Handler for WindowControlAction commands.
    /// Receives dock/undock/close commands from React and executes them on the UI thread.
    /// </summary>
    public class WindowControlHandler : ICommandHandler
    {
        private readonly IActionDispatcher _actionDispatcher;
        private readonly IPadWindowController _windowController;
        private readonly NLog.ILogger _logger = LogManager.GetCurrentClassLogger();

        public WindowControlHandler(
            IActionDispatcher actionDispatcher,
            IPadWindowController windowController)
        {
            _actionDispatcher = actionDispatcher ?? throw new ArgumentNullException(nameof(actionDispatcher));
            _windowController = windowController ?? throw new ArgumentNullException(nameof(windowController));
        }

        public async Task<(bool Handled, InteropMessage? Response)> HandleAsync(InteropMessage command)
        {
            try
            {
                var payload = command.Payload as Newtonsoft.Json.Linq.JObject;
                // A missing payload, a non-object payload or a missing "mode" property all give
                // null here.
                var mode = payload?["mode"]?.ToString();

                // The match is exact and case-sensitive, so "Undock" or null is refused. A null
                // mode formats into the message as an empty string.
                if (mode != "undock" && mode != "redock" && mode != "close")
                {
                    _logger.Warn("WindowControlHandler: invalid or missing mode '{0}'", mode);
                    return await SendErrorAsync("MALFORMED_PAYLOAD",
                        string.Format(ResourceMessages.Interop_WindowControlInvalidMode, mode));
                }

                _logger.Debug("WindowControlHandler: executing mode={0}", mode);

                // Awaiting InvokeAsync makes the method wait until the controller call has
                // finished on the UI thread, and it rethrows that call's exception into the catch
                // below.
                await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    switch (mode)
                    {
                        case "undock":
                            _windowController.UndockWindow();
                            break;
                        case "redock":
                            _windowController.RedockWindow();
                            break;
                        case "close":
                            _windowController.CloseWindow();
                            break;
                    }
                });

                return (Handled: true, Response: null);
            }
            catch (Exception ex)
            {
                // Every failure here, including a missing Application.Current, is reported with
                // the same resource message; the details go only to the log.
                _logger.Error(ex, "WindowControlHandler: unexpected error");
                return await SendErrorAsync("HANDLER_ERROR",
                    ResourceMessages.Interop_WindowControlFailed);
            }
        }

        /// <summary>
        /// The Error action is dispatched before it is returned to the caller.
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
                Timestamp = DateTime.UtcNow
            };

            await _actionDispatcher.SendActionAsync(errorAction);

            return (Handled: false, Response: errorAction);
        }
    }
}
