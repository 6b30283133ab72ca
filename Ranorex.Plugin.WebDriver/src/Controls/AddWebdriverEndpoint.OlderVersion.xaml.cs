/*
 * A WPF user control for adding a WebDriver endpoint. Assigning Plugin builds an
 * AddWebdriverEndpointViewModel from that plugin's update scheduler and makes it the DataContext.
 * Bindings in the view therefore depend on Plugin having been set.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Ranorex.Core.Plugin;
using Ranorex.Core.Remote;
using Ranorex.Plugin.Integrate;

namespace Ranorex.Plugin.Controls
{
  // Interaction logic for AddWebdriverEndpoint.xaml
  public partial class AddWebdriverEndpoint : UserControl, IAddEndpointControl
  {
    private IRemotePlugin plugin;
    private AddWebdriverEndpointViewModel viewModel;
    
    public string ConnectionError { get; set; }
    bool IAddEndpointControl.RestartIfModified { get; }
    IReadOnlyDictionary<string, string> IAddEndpointControl.AdditionalArguments { get;  }

    public AddWebdriverEndpoint ()
    {
      InitializeComponent ();
    }

    public IRemotePlugin Plugin
    {
      get
      {
        return plugin;
      }

      set
      {
        plugin = value;
        // The plugin is cast to WebDriverRemotePlugin to reach its UpdateScheduler. Each
        // assignment creates a new view model and replaces the previous DataContext.
        viewModel = new AddWebdriverEndpointViewModel ((plugin as WebDriverRemotePlugin).UpdateScheduler);
        DataContext = viewModel;
      }
    }

    public bool Done { get; private set; }
    public bool Success { get; private set; }
    public bool Auto { get; set; }

    public void RunDelayedActions()
    {
    }

    public void Reset()
    {
    }
  }
}
