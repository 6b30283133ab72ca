/*
 * Envelope for messages exchanged with the web view, serialized under camelCase JSON names. Each
 * message is either an outgoing action or an incoming command, and carries a timestamp and an
 * optional request id.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace RexAssistant.Core.Interop
{
    public class InteropMessage
    {
        [JsonProperty("action")]
        public string Action { get; set; }

        [JsonProperty("command")]
        public string Command { get; set; }

        [JsonProperty("payload")]
        public object Payload { get; set; }

        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;

        [JsonProperty("requestId")]
        public string RequestId { get; set; }

        public bool IsValid()
        {
            bool hasAction = !string.IsNullOrEmpty(Action);
            bool hasCommand = !string.IsNullOrEmpty(Command);
            // Exactly one of the two must be set; both present or both empty gives false.
            return hasAction != hasCommand;
        }

        public int GetSizeInBytes()
        {
            string json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetByteCount(json);
        }
    }
}
