using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using NLog;
using RexAssistant.Core.Infrastructure;
using System;
using System.Threading.Tasks;

namespace RexAssistant.Core.Interop
{
    public class ActionDispatcher : IActionDispatcher
    {
        private readonly WebView2 _webView;
        private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        public ActionDispatcher(WebView2 webView)
        {
            _webView = webView ?? throw new ArgumentNullException(nameof(webView));
        }

        /// <summary>
        /// Sends an action message to React via window.onChatAction.
        /// </summary>
        /// <param name="action">The action message to send.</param>
        /// <exception cref="ArgumentNullException">If action is null.</exception>
        /// <exception cref="InvalidOperationException">If action.Action is null or empty.</exception>
        /// <exception cref="Exception">If ExecuteScriptAsync fails.</exception>
        public async Task SendActionAsync(InteropMessage action)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            if (string.IsNullOrEmpty(action.Action))
                throw new InvalidOperationException("Action message must have Action property set");

            try
            {
                // Serialize action
                string json = InteropSerializer.SerializeForInterop(action);

                var logLevel = action.Action == "MessageChunk" ? LogLevel.Trace : LogLevel.Debug;
                if (_logger.IsEnabled(logLevel))
                {
                    var payloadSummary = GetPayloadSummary(action.Payload);
                    _logger.Log(logLevel, $"→ Action: {action.Action}: {payloadSummary}");
                }

                // Use window.onChatAction as entry point
                string script = $"window.onChatAction({json});";
                await _webView.ExecuteScriptAsync(script);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"Failed to send action {action.Action} to React");
                throw;
            }
        }

        /// <summary>
        /// Sends an error action to React.
        /// </summary>
        /// <param name="errorCode">Error code identifying the error type.</param>
        /// <param name="errorMessage">Human-readable error message.</param>
        /// <param name="context">Optional context information.</param>
        public async Task SendErrorAsync(string errorCode, string errorMessage, string context = null)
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

            await SendActionAsync(errorAction);
        }

        /// <summary>
        /// Safely sends an error action to React, swallowing any exceptions.
        /// Use this in catch blocks where the original error handling is already complete.
        /// </summary>
        /// <param name="errorCode">Error code identifying the error type.</param>
        /// <param name="errorMessage">Human-readable error message.</param>
        public async Task SafeSendErrorAsync(string errorCode, string errorMessage)
        {
            try
            {
                await SendErrorAsync(errorCode, errorMessage);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"SafeSendErrorAsync: Failed to dispatch Error({errorCode}) to React");
            }
        }

        /// <summary>
        /// Gets a summary of the payload for logging purposes.
        /// </summary>
        /// <param name="payload">The payload object.</param>
        /// <returns>A string summary of the payload.</returns>
        private static string GetPayloadSummary(object payload)
        {
            if (payload == null)
                return "{}";

            try
            {
                // Try to serialize to JSON for a concise summary
                string json = InteropSerializer.SerializeForInterop(payload);
                // Truncate if too long (keep first 100 chars)
                if (json.Length > 100)
                    return json.Substring(0, 100) + "...";
                return json;
            }
            catch
            {
                // Fallback to ToString if serialization fails
                return payload.ToString() ?? "{}";
            }
        }
    }
}
