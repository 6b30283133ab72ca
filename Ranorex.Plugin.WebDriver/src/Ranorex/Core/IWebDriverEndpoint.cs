using System.Collections.Generic;
using OpenQA.Selenium;

namespace Ranorex.Core
{
    /// <summary>
    /// A WebDriver endpoint as code sees it: its configurations and the drivers of its browsers.
    /// </summary>
    public interface IWebDriverEndpoint : IRemoteEndpoint
    {
        /// <summary>
        /// Gets the name of the active configuration, or null.
        /// </summary>
        string CurrentConfiguration { get; }

        /// <summary>
        /// Gets the configurations of the endpoint.
        /// </summary>
        IEnumerable<WebDriverConfiguration> Configurations { get; }

        /// <summary>
        /// Gets the drivers of the endpoint's open browsers.
        /// </summary>
        IEnumerable<IWebDriver> WebDrivers { get; }

        /// <summary>
        /// Starts a browser on the endpoint and navigates to the url.
        /// </summary>
        IWebDriver StartBrowser(string browser, string url);

        /// <summary>
        /// Activates one of the endpoint's configurations.
        /// </summary>
        void ActivateConfiguration(WebDriverConfiguration config);
    }
}
