/*
 * Declares three ways to open a new remote WebDriver session from a URL, optionally with a
 * capability map and an explicit browser name.
 */
using System.Collections.Generic;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// Creates new remote web driver sessions.
    /// </summary>
    internal interface IRemoteWebDriverFactory
    {
        IRemoteWebDriver CreateNew(string url);
        IRemoteWebDriver CreateNew(string url, Dictionary<string, object> capabilities);
        IRemoteWebDriver CreateNew(string browserName, string url, Dictionary<string, object> capabilities);
    }
}
