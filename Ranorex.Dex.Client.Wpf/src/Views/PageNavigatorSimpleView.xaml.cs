namespace Ranorex.Dex.Client.Panel.Views
{
	/// <summary>
	/// Interaction logic for PageNavigatorSimpleView.xaml
	/// </summary>
	using System.Windows.Controls;

	public partial class PageNavigatorSimpleView : UserControl
	{
		public PageNavigatorSimpleView() => InitializeComponent();
	}
}
