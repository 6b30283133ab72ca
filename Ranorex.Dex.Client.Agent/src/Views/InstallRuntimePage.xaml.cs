/*
 * Code-behind for the runtime install page. Its manual download handler opens the download archive
 * address from CommonUrls through BaseServices.WebIO.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Dex.Common.Util;

namespace Ranorex.Dex.Client.Agent.Views
{
	/// <summary>
	/// Interaction logic for InstallRuntimePage.xaml
	/// </summary>
	public partial class InstallRuntimePage : UserControl
	{
		public InstallRuntimePage()
		{
			InitializeComponent();
		}

		private void OnDownloadManually(object sender, RoutedEventArgs e)
		{
			BaseServices.WebIO.OpenWebsite(CommonUrls.LinkRanorexDownloadArchive);
		}
	}
}
