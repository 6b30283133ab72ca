using System.Windows.Controls;

namespace Ranorex.Dex.Client.Agent.Views
{
	/// <summary>
	/// Interaction logic for AgentStatusContainerView.xaml
	/// </summary>
	public partial class AgentStatusContainerView : UserControl
	{
		/// <summary>
		/// Container view with no code-behind logic.
		/// </summary>
		public AgentStatusContainerView()
		{
			InitializeComponent();
		}
	}
}
