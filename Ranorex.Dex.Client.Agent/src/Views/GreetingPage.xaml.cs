using System.Windows.Controls;

namespace Ranorex.Dex.Client.Agent.Views
{
	/// <summary>
	/// Interaction logic for GreetingPage.xaml
	/// </summary>
	public partial class GreetingPage : UserControl
	{
		/// <summary>
		/// Wizard page with no code-behind logic.
		/// </summary>
		public GreetingPage()
		{
			InitializeComponent();
		}
	}
}
