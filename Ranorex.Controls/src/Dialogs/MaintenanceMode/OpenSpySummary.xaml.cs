/*
 * Builds the Open Spy summary view from its XAML; the private constructor also sets the given view
 * model as its data context.
 */
using System.Windows.Controls;

namespace Ranorex.Controls.Dialogs.MaintenanceMode
{
  /// <summary>
  /// Interaction logic for OpenSpySummary.xaml
  /// </summary>
  internal partial class OpenSpySummary
  {
    public OpenSpySummary()
    {
      InitializeComponent();
    }

    private OpenSpySummary(IOpenSpySummaryViewModel vm)
    {
      InitializeComponent();

      DataContext = vm;
    }
  }
}
