namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Lists the targets (tabs) and the version of one debug port.
    /// </summary>
    internal interface IChromeDebugProtocolEndpointDiscoverer
    {
        TabPage[] GetTabPages();
        ChromeVersion GetVersion();
    }
}
