/*
 * Code-behind for the endpoint edit view; WebDriverRemotePlugin binds it to an
 * EndpointEditDetailsViewModel carrying the navigate-back action.
 */
using Ranorex.Core;
using System.Windows.Controls;
using Ranorex.Core.Remote;

namespace Ranorex.Plugin.Controls
{
  public partial class EndpointEditDetailsView : UserControl, IEndpointEditDetailsControl
  {
    public EndpointEditDetailsView()
    {
      InitializeComponent();
    }
  }
}
