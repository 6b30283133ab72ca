/*
 * Value of a new-session response. The constructor takes the id and the capabilities from one
 * session, so both carry the same id.
 */
using Newtonsoft.Json;
using RanorexDriver.Interfaces;

namespace RanorexDriver.Model
{
    // response: https://www.w3.org/TR/webdriver1/#dfn-new-sessions step: 8.2.2.7
    public class SessionResponseValue
    {
        public SessionResponseValue(WebDriverSession wds)
        {
            SessionId = wds.Id;
            Capabilities = new SessionCapabilitiesResponse(wds);
        }

        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        [JsonProperty("capabilities")]
        public SessionCapabilitiesResponse Capabilities { get; set; }
    }
}
