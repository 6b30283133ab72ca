namespace Ranorex.Dex.Client.Panel.Views
{
	// Interaction logic for ErrorView.xaml
	using System.Windows.Controls;

	public partial class ErrorView : UserControl
	{
		public ErrorView() => InitializeComponent();
	}
}
