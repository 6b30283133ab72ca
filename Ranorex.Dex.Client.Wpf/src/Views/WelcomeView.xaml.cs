/*
 * Code-behind for the welcome view; its find-out-more handler passes the remote landing page
 * address from CommonUrls to BaseServices.WebIO.OpenWebsite.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Dex.Common.Util;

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
      BaseServices.WebIO.OpenWebsite(CommonUrls.LinkRanorexRemoteLandingPage);
    }
  }
}
