namespace Ranorex.Integrations.Jira.Views
{
  using System.Windows.Controls;
  using System.Windows;
  using ViewModels;

  /// <summary>
  /// Interaction logic for WizardConfigureJiraTaskLinkInReportView.xaml
  /// </summary>
  internal partial class WizardConfigureJiraTaskLinkInReportView
  {
    public WizardConfigureJiraTaskLinkInReportView()
    {
      InitializeComponent();
    }

    /* Event is needed to load all statuses for the current/selected issueType project status. */
    private async void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // Loading runs on each Loaded event and relies on the DataContext being a
      // ConfigureJiraTaskLinkInReportViewModel.
      await ((ConfigureJiraTaskLinkInReportViewModel)DataContext).Load();
    }
  }
}
