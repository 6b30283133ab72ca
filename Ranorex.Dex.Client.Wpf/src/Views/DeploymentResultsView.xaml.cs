namespace Ranorex.Dex.Client.Panel.Views
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for DeploymentResultView.xaml
	/// </summary>
	public partial class DeploymentResultsView : UserControl
	{
		public DeploymentResultsView() => InitializeComponent();
	}
}
