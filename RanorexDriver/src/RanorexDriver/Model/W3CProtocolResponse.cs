/*
 * W3C response envelope: only value is serialized, while Status and SessionId are excluded from
 * the JSON and serve in-process checks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace RanorexDriver.Model
{
    public class W3CProtocolResponse : IWebDriverResponse
    {
        [JsonIgnore]
        public JsonWireProtocolEnum Status { get; set; }

        [JsonIgnore]
        public string SessionId { get; set; }

        [JsonProperty("value")]
        public JToken Value { get; set; }

        public W3CProtocolResponse(object value)
        {
            Value = value != null ? JToken.FromObject(value) : null;
        }

        public T ValueAs<T>()
        {
            return Value.ToObject<T>();
        }

        /// <summary>
        /// The constructor leaves Status at its default, so this check reflects only a status a
        /// caller assigned afterwards.
        /// </summary>
        public void ThrowOnError()
        {
            if (Status != JsonWireProtocolEnum.Success)
            {
                throw new Exception(string.Format("WebDriverResponse has status: {0}, error: {1}", Status, Value.ToString(Formatting.Indented)));
            }
        }
    }
}
