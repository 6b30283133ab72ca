namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The framework that embeds the browser of a tab.
    /// </summary>
    public enum CefFramework
    {
        Unknown,
        CefSharp,
        DotNetBrowser,
        Electron,
        JCEF,
        JxBrowser,
        NWJs,
        QtWebEngine,
        WebView2
    }
}
