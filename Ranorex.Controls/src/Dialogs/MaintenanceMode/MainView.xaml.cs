/*
 * Builds the main maintenance view from its XAML; the private constructor also makes the given
 * view model its data context.
 */
using System.Windows.Controls;

namespace Ranorex.Controls.Dialogs.MaintenanceMode
{
  /// <summary>
  /// Interaction logic for MainView.xaml
  /// </summary>
  internal partial class MainView
  {
    public MainView()
    {
      InitializeComponent();
    }

    private MainView(MainViewModel vm)
    {
      InitializeComponent();

      DataContext = vm;
    }
  }
}
