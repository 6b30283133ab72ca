/*
 * A single shared object that exposes the WebDriver plugin settings stored in the configuration.
 * Each property calls GetConfigParameterSafe with its parameter name and a default on every
 * access, and nothing is cached here. Timing settings come back as parameter objects and are
 * unwrapped through their TimeSpan property, while the mode and flag settings are returned
 * directly.
 */
using System;
using Ranorex.Core.Config;
using Ranorex.Plugin.Integrate.ConfigParams;

namespace Ranorex.Plugin.Integrate
{
  sealed class WebDriverConfig: Config, IWebDriverConfig
  {
    /// <summary>
    /// The private constructor makes this the only instance. WebDriverRemotePlugin.Create hands it
    /// to each endpoint it builds.
    /// </summary>
    public static WebDriverConfig Instance { get; } = new WebDriverConfig();

    private WebDriverConfig()
    {
    }

    public TimeSpan CommandTimeout
    {
      get
      {
        return GetConfigParameterSafe("plugin.webdriver.commandtimeout", WebDriverCallTimeoutParam.CallTimeoutDefaultValue).TimeSpan;
      }
    }


    public FetchDomMode DomUpdateMode
    {
      get
      {
        return GetConfigParameterSafe("plugin.webdriver.domfetchmode", FetchDomMode.WhenChanged);
      }
    }


    public bool BrowserTabAutomation
    {
      get
      {
        return GetConfigParameterSafe("plugin.webdriver.tabautomation", WebDriverTabAutomationParam.TabAutomationDefaultValue);
      }
    }


    public bool AttachToOpenSessions
    {
      get {
        // This is read on every call of the delegate that WebDriverRemotePlugin.Create passes to
        // EndpointService, not once per endpoint.
        return GetConfigParameterSafe ("plugin.webdriver.attachToOpenSessions", WebDriverAttachToOpenSessions.AttachToOpenSeesionsDefaultValue);
      }
    }


    public TimeSpan DomUpdateInterval
    {
      get {
        return GetConfigParameterSafe ("plugin.webdriver.domUpdateInterval", WebDriverDomUpdateInterval.DefaultDuration).TimeSpan;
      }
    }


    public TimeSpan ScreenshotUpdateInterval
    {
      get
      {
        return GetConfigParameterSafe("plugin.webdriver.screenshotUpdateInterval", WebDriverScreenshotUpdateInterval.ScreenshotUpdateIntervalDefaultDuration).TimeSpan;
      }
    }

    public bool UpdateScreenshotAfterInvalidate
    {
      get
      {
        return GetConfigParameterSafe("plugin.webdriver.screenshotUpdate", WebDriverUpdateScreenshotAfterDomChange.UpdateAfterDefaultValue);
      }
    }
  }
}
