/*
 * Request body that pairs a session GUID with the message text, serialized as sessionId and
 * message.
 */
using Newtonsoft.Json;
using System;

namespace RexAssistant.Core.Models
{
    public class ChatRequest
    {
        [JsonProperty("sessionId")]
        public Guid SessionId { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
