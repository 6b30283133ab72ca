using System.ComponentModel;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The framework that embeds the browser of a tab.
    /// </summary>
    public enum CefFramework
    {
        Unknown,
        [Description("Cef-Sharp")]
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
