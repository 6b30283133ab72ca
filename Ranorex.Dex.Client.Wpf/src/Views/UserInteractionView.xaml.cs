namespace Ranorex.Dex.Client.Panel.Views;

/// <summary>
/// Interaction logic for UserInteractionView.xaml
/// </summary>
using System.Windows.Controls;

public partial class UserInteractionView : UserControl
{
	public UserInteractionView() => InitializeComponent();
}
