/*
 * Daily usage counters attached to a reply: requests used and requests remaining as ints, tokens
 * used as a long, plus the session GUID.
 */
using Newtonsoft.Json;
using System;

namespace RexAssistant.Core.Models
{
    public class ChatUsage
    {
        [JsonProperty("requestsUsedToday")]
        public int RequestsUsedToday { get; set; }

        [JsonProperty("requestsRemaining")]
        public int RequestsRemaining { get; set; }

        [JsonProperty("tokensUsedToday")]
        public long TokensUsedToday { get; set; }

        [JsonProperty("sessionId")]
        public Guid SessionId { get; set; }
    }
}
