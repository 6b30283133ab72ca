/*
 * Reply body whose cleared flag reports whether the history was cleared.
 */
using Newtonsoft.Json;

namespace RexAssistant.Core.Models
{
    public class ClearHistoryResponse
    {
        [JsonProperty("cleared")]
        public bool Cleared { get; set; }
    }
}
