namespace Ranorex.Dex.Client.Panel.Views;

/// <summary>
/// Interaction logic for DownloadAgentView.xaml
/// </summary>
using System.Windows.Controls;

public partial class DownloadAgentView : UserControl
{
	public DownloadAgentView() => InitializeComponent();
}
