namespace Ranorex.Dex.Client.Panel.Views;

/// <summary>
/// Interaction logic for AgentErrorView.xaml
/// </summary>
using System.Windows.Controls;

public partial class AgentErrorView : UserControl
{
	public AgentErrorView() => InitializeComponent();
}
