using System.Windows;
using System.Windows.Controls;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Common.Util.BaseServices;
using Ranorex.Dex.Common.Util.DefaultServices;

namespace Ranorex.Dex.Client.Panel.Views
{
  /// <summary>
  /// Interaction logic for WelcomeView.xaml
  /// </summary>
  public partial class WelcomeView
  {
    public WelcomeView()
    {
      InitializeComponent();
    }

    private void OnFindOutMore(object sender, RoutedEventArgs e)
    {
      WebIO.OpenWebsite(CommonUrls.Dex);
    }
  }
}
