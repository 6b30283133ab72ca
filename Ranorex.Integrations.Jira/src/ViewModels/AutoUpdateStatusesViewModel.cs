namespace Ranorex.Integrations.Jira.ViewModels
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using Ranorex.Mvvm;
  using Contracts.Integrations.Jira;
  using Settings;
  using Common.Types;

  /// <summary>
  /// Contains all relevant information and actions to be operated on
  /// the view defined as subject of expertise: defining the statuses for an automated jira task.
  /// </summary>
  internal class AutoUpdateStatusesViewModel : ViewModel
  {
    private readonly JiraSettings jiraSettings;

    private JiraStatus selectedStatusOpen;

    private JiraStatus selectedStatusClosed;

    private IEnumerable<JiraStatus> statuses;

    /// <summary>
    /// Holds the settings regardling the automated jira task.
    /// </summary>
    private JiraSettings.UpdateJiraIssueSettings UpdateSettings
    {
      get { return jiraSettings.UpdateIssueSettings; }
    }

    /// <summary>
    /// Status, that should be used, when a jira task should be put in progress of work.
    /// </summary>
    public JiraStatus SelectedStatusOpen
    {
      get { return selectedStatusOpen; }
      set { SetProperty(ref selectedStatusOpen, value); }
    }

    /// <summary>
    /// Status, that should be used, when a jira task should be closed.
    /// </summary>
    public JiraStatus SelectedStatusClosed
    {
      get { return selectedStatusClosed; }
      set { SetProperty(ref selectedStatusClosed, value); }
    }

    /// <summary>
    /// Statuses, that are available for the selected issue type.
    /// </summary>
    public IEnumerable<JiraStatus> Statuses
    {
      get { return statuses; }
      set { SetProperty(ref statuses, value); }
    }

    public AutoUpdateStatusesViewModel(JiraSettings jiraSettings)
    {
      this.jiraSettings = jiraSettings;
    }

    /// <summary>
    /// Selections are derived right away, so statuses must be non-null here or SetSelectedStatuses
    /// throws.
    /// </summary>
    public AutoUpdateStatusesViewModel(JiraSettings jiraSettings, IEnumerable<JiraStatus> statuses)
        : this(jiraSettings)
    {
      Statuses = statuses;
      SetSelectedStatuses();
    }

    /// <summary>
    /// Loads all required information and data needed by this view model.
    /// </summary>
    /// <param name="api">Provides functionality to communicate with the jira rest service.</param>
    /// <param name="selectedProject">Currently selected jira project.</param>
    /// <param name="selectedIssueType">Currently selected jira issueType.</param>
    public async Task Load(IJiraApi api, Name selectedProject, Name selectedIssueType)
    {
      // Without a project or api nothing is fetched and the previous statuses and selections stay
      // as they were.
      if (selectedProject == null || api == null)
        return;

      try
      {
        // Only InvalidOperationException is shown to the user; any other failure propagates to the
        // caller.
        Statuses = await api.GetStatusesAsync(selectedProject, selectedIssueType);
        // Selections are recomputed after every fetch so they always refer to instances from the
        // current list.
        SetSelectedStatuses();
      }
      catch (System.InvalidOperationException ex)
      {
        ShowMessage(Mvvm.Binding.Message.Error(ex));
      }
    }

    /// <summary>
    /// Saves all data collected through the user interface to the settings.
    /// </summary>
    public void SaveDataToSettings()
    {
      // A null selection leaves the stored state untouched rather than clearing it.
      if (SelectedStatusOpen != null)
        UpdateSettings.OpenState = SelectedStatusOpen.Name;

      if (SelectedStatusClosed != null)
        UpdateSettings.ClosedState = SelectedStatusClosed.Name;
    }

    private void SetSelectedStatuses()
    {
      // Matching is by exact name against stored settings; a stored name missing from the list
      // yields a null selection.
      SelectedStatusOpen = Statuses.FirstOrDefault(st => st.Name.Equals(UpdateSettings.OpenState));
      SelectedStatusClosed = Statuses.FirstOrDefault(st => st.Name.Equals(UpdateSettings.ClosedState));
    }
  }
}
