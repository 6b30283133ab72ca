/*
 * JSON shapes for the data of streamed chat events, matched to snake_case property names by
 * Newtonsoft.Json. A message frame carries a token, and a metadata frame carries sources plus
 * token usage.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using RexAssistant.Core.Models;

namespace RexAssistant.Core.Services
{
    internal sealed class EllaRaMessagePayload
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("session_id")]
        public string SessionId { get; set; }
    }

    internal sealed class EllaRaMetadataPayload
    {
        [JsonProperty("sources")]
        public List<ChatSource> Sources { get; set; }

        [JsonProperty("usage")]
        public EllaRaUsagePayload Usage { get; set; }
    }

    internal sealed class EllaRaUsagePayload
    {
        [JsonProperty("prompt_tokens")]
        public long PromptTokens { get; set; }

        [JsonProperty("completion_tokens")]
        public long CompletionTokens { get; set; }

        /// <summary>
        /// The stream handler reads only this total, reporting it as TokensUsedToday; a field
        /// missing from the JSON stays 0.
        /// </summary>
        [JsonProperty("total_tokens")]
        public long TotalTokens { get; set; }
    }

    internal sealed class EllaRaErrorPayload
    {
        [JsonProperty("detail")]
        public string Detail { get; set; }
    }
}
