/*
 * Navigation body holding the target URL.
 */
using Newtonsoft.Json;

namespace RanorexDriver.Model
{
    public class WebDriverUrl
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
