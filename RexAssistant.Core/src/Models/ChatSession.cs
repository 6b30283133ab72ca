/*
 * Conversation with a string id, a creation time and a list of messages. Without arguments, a new
 * GUID becomes the id. Otherwise the given id is kept, with a new GUID replacing it only when it
 * is null, and the caller's own list instance is used. Both constructors set CreatedAt to the
 * current UTC time.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RexAssistant.Core.Models
{
    public class ChatSession
    {
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("createdAt")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("messages")]
        public List<ChatMessage> Messages { get; set; }

        public ChatSession()
        {
            SessionId = Guid.NewGuid().ToString();
            CreatedAt = DateTimeOffset.UtcNow;
            Messages = new List<ChatMessage>();
        }

        public ChatSession(string sessionId, List<ChatMessage> messages = null)
        {
            SessionId = sessionId ?? Guid.NewGuid().ToString();
            CreatedAt = DateTimeOffset.UtcNow;
            Messages = messages ?? new List<ChatMessage>();
        }
    }
}
