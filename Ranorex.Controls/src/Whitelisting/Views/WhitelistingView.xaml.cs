/*
 * Code-behind for the whitelisting view: the Advanced button opens a modal dialog for entering
 * processes in bulk and hands the parsed entries to the bound view model's add-batch command.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Controls.Whitelisting.Interfaces;
using Ranorex.Controls.Whitelisting.ViewModels;

namespace Ranorex.Controls.Whitelisting.Views;

/// <summary>
/// Interaction logic for WhitelistingView.xaml
/// </summary>
public partial class WhitelistingView : UserControl
{
  public WhitelistingView()
  {
    InitializeComponent();
  }
  
  private void AdvancedButton_Click(object sender, RoutedEventArgs e)
  {
    var viewModel = new EnterProcessListViewModel();
    var dialog = new AdvancedDialog
    {
      Owner = Window.GetWindow(this),
      DataContext = viewModel,
    };

    // A null dialog result counts as cancel, the same as false.
    var resultOk = dialog.ShowDialog().GetValueOrDefault();
    if (!resultOk) return;
    
    // ProcessList is empty when the input is empty or invalid, so the command can receive an empty
    // sequence.
    ViewModel.CommandAddBatch.Execute(viewModel.ProcessList);
  }
  
  /// <summary>
  /// The cast throws if DataContext is of another type.
  /// </summary>
  private IWhitelistingViewModel ViewModel => (IWhitelistingViewModel)DataContext;
}
