/*
 * Request body for creating a session: W3C clients send capabilities, legacy clients send
 * desiredCapabilities, and other top-level keys go into AdditionalData.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace RanorexDriver.Model
{
    // request: https://www.w3.org/TR/webdriver1/#dfn-new-sessions step: 8.2.1
    public class SessionCreateRequest
    {
        [JsonProperty("capabilities")]
        public SessionCapabilities Capabilities { get; set; }

        [JsonProperty("desiredCapabilities")]
        public SessionCapabilities DesiredCapabilities { get; set; }

        [JsonExtensionData]
        public IDictionary<string, JToken> AdditionalData { get; set; }
    }
}
