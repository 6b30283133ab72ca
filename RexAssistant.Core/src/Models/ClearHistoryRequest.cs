/*
 * Request body naming, by GUID, the session whose history is to be cleared.
 */
using Newtonsoft.Json;
using System;

namespace RexAssistant.Core.Models
{
    public class ClearHistoryRequest
    {
        [JsonProperty("sessionId")]
        public Guid SessionId { get; set; }
    }
}
