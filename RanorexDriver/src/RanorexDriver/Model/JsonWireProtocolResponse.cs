/*
 * Legacy JSON Wire response envelope that carries a status code, a session id and a value.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace RanorexDriver.Model
{
    public class JSONWireProtocolResponse : IWebDriverResponse
    {
        [JsonProperty("status")]
        public JsonWireProtocolEnum Status { get; set; }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("value")]
        public JToken Value { get; set; }

        public JSONWireProtocolResponse()
        {
        }

        public JSONWireProtocolResponse(JsonWireProtocolEnum status, string sessionId, object value)
        {
            Status = status;
            SessionId = sessionId;
            // A null value stays a null token instead of being serialized.
            Value = value != null ? JToken.FromObject(value) : null;
        }

        public T ValueAs<T>()
        {
            return Value.ToObject<T>();
        }

        public void ThrowOnError()
        {
            if (Status != JsonWireProtocolEnum.Success)
            {
                // Any status other than Success throws, and the message holds the status and the
                // indented value.
                throw new Exception(string.Format("WebDriverResponse has status: {0}, error: {1}", Status, Value.ToString(Formatting.Indented)));
            }
        }
    }
}
