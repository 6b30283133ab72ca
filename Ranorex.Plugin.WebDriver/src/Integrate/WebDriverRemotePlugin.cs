/*
 * A remote plugin for the WebDriver technology. Create builds endpoints from endpoint info, the
 * shared configuration, a RemoteWebDriverFactory and one shared update scheduler. The Create*
 * control methods pair each WPF view with its view model. CreateRootFlavorElement wraps an
 * endpoint in the flavor element that the document glue rule expands into documents.
 */
using System;
using Ranorex.Core;
using static Ranorex.Core.Plugin;
using Ranorex.Core.Remote;
using Ranorex.Core.Validation;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Plugin.Driver;
using IWebDriverEndpoint = Ranorex.Plugin.Driver.IWebDriverEndpoint;
using Ranorex.Plugin.Controls;
using Ranorex.Plugin.Integrate.Flavor;
using Ranorex.Core.Injection;
using Ranorex.Libs;
using Ranorex.Core.Config;

namespace Ranorex.Plugin.Integrate
{
  internal sealed class WebDriverRemotePlugin : RemotePlugin
  {
    /// <summary>
    /// A single scheduler per plugin instance, passed to every endpoint that Create builds. It
    /// makes its timers as NonReentrantTimer instances from the requested interval.
    /// </summary>
    private readonly IEndpointUpdateScheduler updateScheduler = new EndpointUpdateScheduler (interval => new NonReentrantTimer (interval));


    public WebDriverRemotePlugin() : base("WebDriver.Remote", Localization.WebDriverRemotePluginDescription,
      "http://ranorex.com")
    {
    }


    public override TechInfo Technology
    {
      get {
        return new TechInfo { Name = "WebDriver".ToName() };
      }
    }


    public override IEndpoint Create (IEndpointInfo info)
    {
      var config = WebDriverConfig.Instance;

      // The attach-to-open-sessions flag is passed as a lambda, so the service reads the setting
      // whenever it invokes it rather than fixing the value at creation.
      return new WebDriverEndpoint(info, new EndpointService (() => config.AttachToOpenSessions), new RemoteWebDriverFactory (), updateScheduler, config);
    }

    public override IAddEndpointControl CreateAddEndpointControl ()
    {
      // Setting Plugin also creates the control's view model and DataContext.
      return new AddWebdriverEndpoint { Plugin = this };
    }

    public override IEndpointDetailsControl CreateEndpointDetails ( RuntimeEndpoint runtimeEndpoint )
    {
      var viewModel = new EndpointDetailsViewModel (runtimeEndpoint);
      return new EndpointDetailsView () { DataContext = viewModel };
    }

    public override IEndpointEditDetailsControl CreateEndpointEditDetails (RuntimeEndpoint runtimeEndpoint, Action navigateBack)
    {
      var viewModel = new EndpointEditDetailsViewModel (runtimeEndpoint, navigateBack);
      return new EndpointEditDetailsView () { DataContext = viewModel };
    }

    public override FlavorElement CreateRootFlavorElement(IEndpoint endpoint)
    {
      // The cast throws InvalidCastException if the endpoint does not implement
      // IWebDriverEndpoint.
      return new WebDriverEndpointFlavorElement((IWebDriverEndpoint)endpoint);
    }
  }
}
