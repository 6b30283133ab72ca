/*
 * Describes one step of a WebDriver action sequence as the client sends it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RanorexDriver.Model
{
    public class InputAction
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("button")]
        public int Button { get; set; }

        [JsonProperty("x")]
        public int X { get; set; }

        [JsonProperty("y")]
        public int Y { get; set; }

        [JsonProperty("duration")]
        public int Duration { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("origin")]
        public JToken Origin { get; set; }

        public WebDriverElement OriginAsElement
        {
            // Origin stays a raw token because the client may send a string such as "viewport" or
            // an element object. Only the object form converts here; anything else yields null.
            get => Origin?.Type == JTokenType.Object ? Origin.ToObject<WebDriverElement>() : null;
        }
    }
}
