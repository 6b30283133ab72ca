/*
 * Reply body holding the answer text and usage counters, read from answer and usage.
 */
using Newtonsoft.Json;

namespace RexAssistant.Core.Models
{
    public class ChatResponse
    {
        [JsonProperty("answer")]
        public string Answer { get; set; }

        [JsonProperty("usage")]
        public ChatUsage Usage { get; set; }
    }
}
