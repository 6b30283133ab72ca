/*
 * Status payload with a fixed message; readiness defaults to true.
 */
using Newtonsoft.Json;

namespace RanorexDriver.Model
{
    public class StatusResponseValue
    {
        [JsonProperty("message")]
        public string Message => "Server is running";

        [JsonProperty("ready")]
        public bool Ready { get; set; } = true;
    }
}
