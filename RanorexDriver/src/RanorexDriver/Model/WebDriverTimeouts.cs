/*
 * Each field is nullable, so a field the client omits stays null instead of reading as zero.
 */
using Newtonsoft.Json;

namespace RanorexDriver.Model
{
    public class WebDriverTimeouts
    {
        [JsonProperty("script")]
        public int? Script { get; set; }

        [JsonProperty("pageLoad")]
        public int? PageLoad { get; set; }

        [JsonProperty("implicit")]
        public int? Implicit { get; set; }
    }
}
