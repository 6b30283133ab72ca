using Ranorex.Core;
using System.Windows.Controls;

namespace Ranorex.Plugin.Controls
{
  public partial class EndpointEditDetailsView : UserControl
  {
    public EndpointEditDetailsView()
    {
      InitializeComponent();
    }
  }
}
