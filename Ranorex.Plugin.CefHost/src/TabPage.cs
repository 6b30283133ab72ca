using Newtonsoft.Json;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// A target (tab) as the debug port lists it (http://127.0.0.1:port/json).
    /// </summary>
    internal sealed class TabPage
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("parentId")]
        public string ParentID { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("url")]
        public string PageUrl { get; set; }

        [JsonProperty("webSocketDebuggerUrl")]
        public string WebSocketDebuggerUrl { get; set; }
    }
}
