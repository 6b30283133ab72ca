/*
 * Locator body: Using names the strategy, and Value holds the expression to search for.
 */
using Newtonsoft.Json;

namespace RanorexDriver.Model
{
    public class WebDriverFindBy
    {
        [JsonProperty("using")]
        public string Using { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
