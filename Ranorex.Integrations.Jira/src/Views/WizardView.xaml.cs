/*
 * Shows the Jira wizard as a window owned by the given window. It closes when the view model
 * raises WizardFinished or when Escape is pressed.
 */
namespace Ranorex.Integrations.Jira.Views
{
  using System;
  using ViewModels;
  using System.Windows;
  using System.Windows.Input;

  /// <summary>
  /// Interaction logic for WizardView.xaml
  /// </summary>
  internal partial class WizardView
  {
    public WizardView(WizardViewModel viewModel, Window owner)
    {
      InitializeComponent();
      DataContext = viewModel;
      viewModel.WizardFinished += HandleWizardViewModelFinished;
      Owner = owner;

      // PreviewKeyDown tunnels from the window down to its children, so Escape closes the wizard
      // even if a focused child control would handle the key.
      PreviewKeyDown += HandleEscPressed;
    }

    private void HandleEscPressed(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        Close();
      }
    }

    private void HandleWizardViewModelFinished(object sender, EventArgs args)
    {
      Close();
    }
  }
}
