/*
 * One input source of an actions request: its type, its id, optional parameters, and its ordered
 * steps as InputAction items.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace RanorexDriver.Model
{
    public class WebDriverInputAction
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("parameters")]
        public Dictionary<string, string> Parameters { get; set; }

        [JsonProperty("actions")]
        public InputAction[] Actions { get; set; }
    }
}
