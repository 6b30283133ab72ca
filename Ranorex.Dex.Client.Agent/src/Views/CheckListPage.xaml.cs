using System.Windows.Controls;

namespace Ranorex.Dex.Client.Agent.Views
{
	/// <summary>
	/// Interaction logic for CheckListPage.xaml
	/// </summary>
	public partial class CheckListPage : UserControl
	{
		/// <summary>
		/// Wizard page with no code-behind logic.
		/// </summary>
		public CheckListPage()
		{
			InitializeComponent();
		}
	}
}
