/*
 * WPF code-behind that loads the control's markup, can bind a view model as DataContext, and
 * scrolls the path text box fully right once it loads.
 */
namespace Ranorex.Controls.Dialogs.MaintenanceMode;

using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic for InspectInSpySummary.xaml.
/// </summary>
internal partial class InspectInSpySummary : UserControl
{
   public InspectInSpySummary()
   {
      InitializeComponent();
   }

   private InspectInSpySummary(IInspectInSpySummaryViewModel vm)
   {
      InitializeComponent();
      DataContext = vm;
   }

   private void PathTextBox_Loaded(object sender, RoutedEventArgs e)
   {
      // An oversized offset is clamped to the rightmost position, so the end of a long text stays
      // in view.
      PathTextBox.ScrollToHorizontalOffset(double.MaxValue);
   }
}
