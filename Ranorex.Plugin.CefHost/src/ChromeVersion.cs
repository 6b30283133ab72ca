using Newtonsoft.Json;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The browser version the debug port reports (http://127.0.0.1:port/json/version).
    /// </summary>
    internal sealed class ChromeVersion
    {
        [JsonProperty("Browser")]
        public string Browser { get; set; }

        [JsonProperty("Protocol-Version")]
        public string ProtocolVersion { get; set; }

        [JsonProperty("User-Agent")]
        public string UserAgent { get; set; }
    }
}
