/*
 * Code-behind for the endpoint details view; WebDriverRemotePlugin supplies its
 * EndpointDetailsViewModel as DataContext.
 */
using System.Windows.Controls;
using Ranorex.Core.Remote;

namespace Ranorex.Plugin.Controls
{
  public partial class EndpointDetailsView : UserControl, IEndpointDetailsControl
  {
    public EndpointDetailsView()
    {
      InitializeComponent();
    }
  }
}
