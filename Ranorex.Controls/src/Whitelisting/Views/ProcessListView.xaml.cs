/*
 * Code-behind for a process list control: double-clicking a label asks the bound list view model
 * to move its current item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ranorex.Controls.Whitelisting.ViewModels;

namespace Ranorex.Controls.Whitelisting.Views;

/// <summary>
///     Interaction logic for ProcessListView.xaml
/// </summary>
public partial class ProcessListView : UserControl
{
	public ProcessListView()
	{
		InitializeComponent();
	}

	private void Label_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		// Does nothing unless DataContext is a ProcessListViewModel; the move runs whatever action
		// that view model was constructed with.
		if (DataContext is ProcessListViewModel viewModel)
			viewModel.MoveCurrentItem();
	}
}
