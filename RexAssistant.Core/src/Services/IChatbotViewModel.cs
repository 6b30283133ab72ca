using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using RexAssistant.Core.Models;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Interface for the ChatbotViewModel to enable testability and loose coupling
    /// </summary>
    public interface IChatbotViewModel
    {
        /// <summary>
        /// Current session identifier for conversation context.
        /// </summary>
        string SessionId { get; }

        /// <summary>
        /// Complete message history for current session.
        /// </summary>
        IReadOnlyList<ChatMessage> ConversationHistory { get; }

        /// <summary>
        /// Current session token usage information
        /// </summary>
        ChatUsage? TokenUsage { get; }

        /// <summary>
        /// Performs the chat startup sequence.
        /// </summary>
        Task InitializeChatAsync();

        /// <summary>
        /// Send a new chat message and process AI response.
        /// </summary>
        /// <param name="text">Text to send to chat API (1-2000 characters)</param>
        /// <param name="cancellationToken">Optional cancellation token for request timeout</param>
        /// <returns>Task representing the async operation</returns>
        Task SendMessageAsync(string text, CancellationToken cancellationToken);

        /// <summary>
        /// Clear conversation history and start new session.
        /// </summary>
        Task ClearChatAsync();

        /// <summary>
        /// Cancel the currently in-flight API request.
        /// Throws InvalidOperationException if there is no active request to cancel.
        /// </summary>
        Task CancelRequestAsync();

        /// <summary>
        /// Retry sending the last failed message.
        /// Throws InvalidOperationException if there is no failed message to retry.
        /// </summary>
        Task RetryMessageAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Re-check backend health without a full chat restart.
        /// </summary>
        Task RetryHealthCheckAsync();
    }
}
