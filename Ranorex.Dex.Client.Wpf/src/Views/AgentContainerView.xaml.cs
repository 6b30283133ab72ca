namespace Ranorex.Dex.Client.Panel.Views
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for AgentContainerView.xaml
	/// </summary>
	public partial class AgentContainerView : UserControl
	{
		public AgentContainerView() => InitializeComponent();
	}
}
