namespace Ranorex.Integrations.Jira.Views
{
  using System.Windows.Controls;
  using System.Windows;
  using ViewModels;

  /// <summary>
  /// Interaction logic for WizardConfigureJiraTaskAutoUpdateView.xaml
  /// </summary>
  internal partial class WizardConfigureJiraTaskAutoUpdateView
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="WizardConfigureJiraTaskAutoUpdateView"/> class.
    /// </summary>
    public WizardConfigureJiraTaskAutoUpdateView()
    {
      InitializeComponent();
    }

    /* Event is needed to load all statuses for both, open and closed. */
    private async void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // The cast assumes the DataContext is a ConfigureJiraTaskAutoUpdateViewModel; loading starts
      // on every Loaded event, so showing the page again reloads.
      await ((ConfigureJiraTaskAutoUpdateViewModel)DataContext).Load();
    }
  }
}
