namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Connects a debug-protocol client to a target over its websocket.
    /// </summary>
    internal sealed class WebSocketClientFactory : IChromeDebugProtocolClientFactory
    {
        public ChromeDebugProtocolClient Create(TabPage tabPage)
        {
            return new ChromeDebugProtocolClient(tabPage);
        }
    }
}
