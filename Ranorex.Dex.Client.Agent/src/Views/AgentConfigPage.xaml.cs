using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Dex.Client.Agent.Views
{
	/// <summary>
	/// Interaction logic for AgentConfigPage.xaml
	/// </summary>
	public partial class AgentConfigPage : UserControl
	{
		/// <summary>
		/// Wizard page with no code-behind logic.
		/// </summary>
		public AgentConfigPage()
		{
			InitializeComponent();
		}
	}
}
