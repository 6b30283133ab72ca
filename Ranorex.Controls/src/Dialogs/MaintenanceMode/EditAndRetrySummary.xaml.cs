/*
 * WPF code-behind that loads the control's markup, can bind a view model as DataContext, and
 * scrolls the repository item text box fully right once it loads.
 */
namespace Ranorex.Controls.Dialogs.MaintenanceMode;

using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for EditAndRetrySummary.xaml.
/// </summary>
internal partial class EditAndRetrySummary : UserControl
{
   public EditAndRetrySummary()
   {
      InitializeComponent();
   }

   private EditAndRetrySummary(IEditAndRetrySummaryViewModel vm)
   {
      InitializeComponent();
      DataContext = vm;
   }

   private void RepositoryItemTextBox_Loaded(object sender, RoutedEventArgs e)
   {
      // double.MaxValue is clamped to the widest offset, so the end of a long text stays in view.
      RepositoryItemTextBox.ScrollToHorizontalOffset(double.MaxValue);
   }
}
