/*
 * Builds the capabilities object returned for a new session. Platform and browser name are fixed
 * read-only values, and the session id is echoed under a legacy key. The other fields carry
 * defaults that a caller may override before serialization.
 */
using Newtonsoft.Json;
using RanorexDriver.Interfaces;

namespace RanorexDriver.Model
{
    // response: https://www.w3.org/TR/webdriver1/#dfn-new-sessions step: 8.2.2.7
    public class SessionCapabilitiesResponse
    {
        public SessionCapabilitiesResponse(WebDriverSession wds)
        {
            SessionId = wds.Id;
        }

        [JsonProperty("platformName")]
        public string Platform => "Windows NT";

        [JsonProperty("browserName")]
        public string BrowserName => "Ranorex";

        // JSONWire legacy
        [JsonProperty("webdriver.remote.sessionid")]
        public string SessionId { get; private set; }

        [JsonProperty("strictFileInteractability")]
        public bool StrictFileInteractability { get; set; }

        [JsonProperty("acceptInsecureCerts")]
        public bool AcceptInsecureCerts { get; set; }

        [JsonProperty("pageLoadStrategy")]
        public string PageLoadStrategy { get; set; } = "normal";

        /// <summary>
        /// Serialized as setWindowRect, which tells the client that window resizing is supported.
        /// </summary>
        [JsonProperty("setWindowRect")]
        public bool WindowsDimensioning { get; set; } = true;

        [JsonProperty("unhandledPromptBehavior")]
        public string UnhandledPromptBehavior { get; set; } = "ignore";
    }
}
