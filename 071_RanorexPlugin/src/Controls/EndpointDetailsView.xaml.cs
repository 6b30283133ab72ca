using System.Windows.Controls;

namespace Ranorex.Plugin.Controls
{
  public partial class EndpointDetailsView : UserControl
  {
    public EndpointDetailsView()
    {
      InitializeComponent();
    }
  }
}
