using System.Collections.Generic;
using RexAssistant.Core.Models;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Abstracts the shared chat session state that command handlers depend on.
    /// </summary>
    public interface IChatSessionState
    {
        /// <summary>
        /// Current session identifier.
        /// </summary>
        string? SessionId { get; set; }

        /// <summary>
        /// Full conversation history.
        /// </summary>
        List<ChatMessage> ConversationHistory { get; }

        /// <summary>
        /// Current token usage for this session.
        /// </summary>
        ChatUsage? TokenUsage { get; set; }

        /// <summary>
        /// Whether the chatbot is currently streaming a response.
        /// </summary>
        bool IsStreaming { get; set; }

        /// <summary>
        /// Incrementally accumulated response content during streaming.
        /// </summary>
        string? InFlightContent { get; set; }
    }
}
