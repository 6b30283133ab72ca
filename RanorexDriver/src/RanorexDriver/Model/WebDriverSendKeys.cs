/*
 * Send-keys body that accepts the text as one string or as an array.
 */
using Newtonsoft.Json;

namespace RanorexDriver.Model
{
    public class WebDriverSendKeys
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("value")]
        public string[] Value { get; set; }
    }
}
