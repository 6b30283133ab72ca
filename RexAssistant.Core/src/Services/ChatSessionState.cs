using RexAssistant.Core.Models;
using System;
using System.Collections.Generic;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Platform-agnostic implementation of session state.
    /// Pure data container with no platform dependencies.
    /// </summary>
    public class ChatSessionState : IChatSessionState
    {
        /// <summary>
        /// Gets or sets the current session identifier.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Gets the conversation history.
        /// </summary>
        public List<ChatMessage> ConversationHistory { get; }

        /// <summary>
        /// Gets or sets the token usage information.
        /// </summary>
        public ChatUsage TokenUsage { get; set; }

        /// <summary>
        /// Gets or sets whether a token stream is currently in-flight.
        /// </summary>
        public bool IsStreaming { get; set; }

        /// <summary>
        /// Gets or sets the latest accumulated streaming content.
        /// </summary>
        public string InFlightContent { get; set; }

        /// <summary>
        /// Initializes a new instance of the ChatSessionState class.
        /// </summary>
        public ChatSessionState()
        {
            // Each state starts with a fresh GUID session id; callers parse it with Guid.Parse, so
            // any replacement value must stay GUID-formatted.
            SessionId = System.Guid.NewGuid().ToString();
            ConversationHistory = new List<ChatMessage>();
            // Counters start at zero until server metadata arrives; only TokensUsedToday is
            // updated during streaming.
            TokenUsage = new ChatUsage
            {
                RequestsUsedToday = 0,
                RequestsRemaining = 0,
                TokensUsedToday = 0
            };
            IsStreaming = false;
            // Empty rather than null so recovery payloads always carry a string.
            InFlightContent = string.Empty;
        }
    }
}
