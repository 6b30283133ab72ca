/*
 * Title and URL pair, serialized under the names title and url.
 */
using Newtonsoft.Json;

namespace RexAssistant.Core.Models
{
    public class ChatSource
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
