/*
 * Builds the validation summary view from its XAML; the private constructor also makes the given
 * view model its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls.Dialogs.MaintenanceMode
{
  /// <summary>
  /// Interaction logic for ValidationSummary.xaml
  /// </summary>
  internal partial class ValidationSummary
  {
    public ValidationSummary()
    {
      InitializeComponent();
    }

    private ValidationSummary(IValidationSummaryViewModel vm)
    {
      InitializeComponent();
      DataContext = vm;
    }
  }
}
