/*
 * Shows the page for when no endpoints are configured; its two handlers open online help for
 * WebDriver integration and for mobile testing.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// Interaction logic for NoEndpointsView.xaml
    /// </summary>
    public partial class NoEndpointsView : UserControl
    {
        public NoEndpointsView()
        {
            InitializeComponent();
        }

        private void ShowLinkSeleniumWebDriver(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.SeleniumWebDriverIntegration);
        }
        private void ShowLinkMobileTesting(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.MobileTesting);
        }
    }
}
