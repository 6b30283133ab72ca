/*
 * Lets the user choose a Jira project in the wizard and writes the choice into the Jira settings.
 * Load fetches the project list through an API built from the wizard step settings. It then
 * preselects the project whose key matches the saved ProjectKey. Continue and Back store the
 * selection in three places: the ProjectKey, the "project" field of the creation template, and the
 * wizard step settings. Load must run from the view's Loaded event before the list or the
 * selection exist.
 */
namespace Ranorex.Integrations.Jira.ViewModels
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Net;
  using System.Threading.Tasks;
  using Resources;
  using Ranorex.Mvvm;
  using Ranorex.Mvvm.ViewModels.Navigation;
  using Settings;
  using Contracts.Integrations.Jira;
  using Common.Types;
  using JiraModel = Ranorex.Contracts.Integrations.Jira.JiraModel;

  /// <summary>
  /// Contains all relevant information and actions to be operated on
  /// the view defined as subject of expertise: selecting a jira project.
  /// </summary>
  internal class ConfigureJiraProjectViewModel : NextWizardPageViewModel
  {
    #region Private fields

    private readonly System.Func<IJiraApi> apiFac;

    private readonly JiraSettings jiraSettings;

    private readonly JiraWizardStepsSettings jiraWizardStepsSettings;

    private JiraModel.Project selectedProject;
    private IEnumerable<JiraModel.Project> projectNames;

    #endregion

    public override Opt<Name> ContinueActionName
    {
      get { return Opt.From(new Name(JiraIntegrationResources.WizardButtonContinue)); }
    }

    public JiraModel.Project SelectedProject
    {
      get { return selectedProject; }
      set { SetProperty(ref selectedProject, value); }
    }

    public IEnumerable<JiraModel.Project> ProjectNames
    {
      get { return projectNames; }
      set { SetProperty(ref projectNames, value); }
    }

    public override Name Title { get; } = new Name(JiraIntegrationResources.WizardTitleConfigureProject);

    public ConfigureJiraProjectViewModel(IJiraApiFactory apiFac, JiraSettings jiraSettings, JiraWizardStepsSettings jiraWizardStepsSettings)
    {
      this.jiraSettings = jiraSettings;
      this.jiraWizardStepsSettings = jiraWizardStepsSettings;
      // The lambda reads the URL and credentials each time it is called, so it picks up values
      // entered on earlier wizard pages after construction.
      this.apiFac = () => apiFac.CreateApi(
          jiraWizardStepsSettings.ServerUrl,
          new Contracts.Credential.Credentials()
          {
            Username = jiraWizardStepsSettings.UserName,
            Password = jiraWizardStepsSettings.Password
          });

      AddValidations();
    }

    /* This method needs to be called in the xaml loaded event in the view, to prevent that it will not be loaded the first time. */
    public async Task Load()
    {
      var api = apiFac();
      try
      {
        ProjectNames = await api.GetProjectsAsync();
      }
      catch (WebException ex)
      {
        // On a WebException the list is set to empty and the stored selection is not restored, so
        // the dropdown stays empty instead of null.
        ShowMessage(Mvvm.Binding.Message.Error(ex));
        ProjectNames = new List<JiraModel.Project>();
        return;
      }

      LoadStoredData();
    }

    /* Stores selctedProject after click on weiter-button. */
    public override ContinueAction Continue()
    {
      // Continue saves even a null project. That clears ProjectKey and writes a null key into the
      // template; the validation on SelectedProject normally blocks this.
      SaveSelectedProjectInSettings(SelectedProject);
      return base.Continue();
    }

    /* Stores selctedProject after click on back-button. */
    public override void Back()
    {
      // Back keeps a previously saved project when nothing is selected.
      if (SelectedProject != null)
        SaveSelectedProjectInSettings(SelectedProject);

      base.Back();
    }

    private static string ValidateSelectedProject(JiraModel.Project p)
    {
      if (p != null)
        return string.Empty;

      return JiraIntegrationResources.ConfigurationDialogValidationSelectProject;
    }

    private void AddValidations()
    {
      AddValidation(nameof(SelectedProject), () => ValidateSelectedProject(SelectedProject));
    }

    private void LoadStoredData()
    {
      // Without a saved key nothing is preselected and the wizard step selection is left
      // unchanged.
      if (jiraSettings.ProjectKey == null)
        return;

      // If no project matches the saved key, the selection becomes null. The field is set directly
      // and the change is raised afterwards, so the wizard step settings are updated before
      // listeners react.
      selectedProject = ProjectNames.FirstOrDefault(p => p.Id.AsProjKey().Equals(this.jiraSettings.ProjectKey));
      jiraWizardStepsSettings.SelectedProject = selectedProject;
      OnPropertyChanged(nameof(SelectedProject));
    }

    private void SaveSelectedProjectInSettings(JiraModel.Project selectedProj)
    {
      jiraSettings.ProjectKey = selectedProj?.Id.AsProjKey();
      // The template's project field takes a dictionary of the form { "key": projectKey }, and its
      // key is null when no project is given.
      var fieldsValue = new Dictionary<string, object>() { { "key", selectedProj?.Id.AsProjKey() } };
      jiraSettings.GetTemplate(jiraSettings.UpdateIssueSettings.CreationTemplate).AddOrUpdateField(new Name("project"), fieldsValue);
      jiraWizardStepsSettings.SelectedProject = selectedProj; 
    }
  }
}
