using System.Windows.Controls;

namespace Ranorex.Dex.Client.Agent.Views
{
	/// <summary>
	/// Interaction logic for JobList.xaml
	/// </summary>
	public partial class JobList : UserControl
	{
		/// <summary>
		/// Job list view with no code-behind logic.
		/// </summary>
		public JobList()
		{
			InitializeComponent();
		}
	}
}
