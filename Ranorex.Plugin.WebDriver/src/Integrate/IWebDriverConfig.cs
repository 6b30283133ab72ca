/*
 * Read-only view of the plug-in's settings: command timeout, DOM fetch mode and refresh interval,
 * screenshot refresh rules, and the tab and open-session switches.
 */
using System;

namespace Ranorex.Plugin.Integrate
{
    /// <summary>
    /// The plug-in's settings (plugin.webdriver.*).
    /// </summary>
    internal interface IWebDriverConfig
    {
        TimeSpan CommandTimeout { get; }
        FetchDomMode DomUpdateMode { get; }
        bool BrowserTabAutomation { get; }
        bool AttachToOpenSessions { get; }
        TimeSpan DomUpdateInterval { get; }
        TimeSpan ScreenshotUpdateInterval { get; }
        bool UpdateScreenshotAfterInvalidate { get; }
    }
}
