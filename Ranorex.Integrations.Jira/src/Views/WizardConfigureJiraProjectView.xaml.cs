namespace Ranorex.Integrations.Jira.Views
{
  using System.Windows.Controls;
  using System.Windows;
  using ViewModels;

  /// <summary>
  /// Interaction logic for WizardConfigureJiraProjectView.xaml
  /// </summary>
  internal partial class WizardConfigureJiraProjectView
  {
    public WizardConfigureJiraProjectView()
    {
      InitializeComponent();
    }

    /* Event is needed to load all projects.
     * This event is necessary because the "OnNavigateTo function in the Wizard will not be called, 
     * if the default page is the configure project view, and a user has already logged in in a previous wizard run. 
     * With the event it will be called directly when the configure project view (page) appears.
     */
    private async void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // DataContext must already be a ConfigureJiraProjectViewModel when the control loads; any
      // other type makes this cast throw inside an async void handler.
      await ((ConfigureJiraProjectViewModel)DataContext).Load();
    }
  }
}
