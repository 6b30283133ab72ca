/*
 * Element reference that serializes under either the legacy key or the W3C key. The constructor
 * fills only one, and null keys are omitted, so the JSON carries a single key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RanorexDriver.Model
{
    public class WebDriverElement
    {
        public WebDriverElement(string elemId, bool w3c = false)
        {
            if (w3c)
                Id_W3C = elemId;
            else
                Id_Compat = elemId;
        }

        [JsonProperty("ELEMENT", NullValueHandling = NullValueHandling.Ignore)]
        public string Id_Compat { get; set; }

        [JsonProperty("element-6066-11e4-a52e-4f735466cecf", NullValueHandling = NullValueHandling.Ignore)]
        public string Id_W3C { get; set; }

        /// <summary>
        /// Prefers the W3C id and falls back to the legacy one.
        /// </summary>
        [JsonIgnore]
        public string Id => Id_W3C ?? Id_Compat;

        public JToken ToJson()
        {
            return JToken.FromObject(this);
        }
    }
}
