using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Jira.JiraModel;
using Ranorex.Integrations.Jira.Resources;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Mvvm.ViewModels.Navigation;

namespace Ranorex.Integrations.Jira.ViewModels
{
    //---- Wizard page
    /// <summary>
    /// View-model for the configure task auto-update wizard page.
    /// </summary>
    internal class ConfigureJiraTaskAutoUpdateViewModel : NextWizardPageViewModel
    {
        private readonly Func<IJiraApi> apiFac;
        private readonly JiraSettings jiraSettings;
        private readonly JiraWizardStepsSettings jiraWizardStepsSettings;

        private IJiraApi api;
        private Project selectedProject;
        private IssueType selectedIssueType;
        private IEnumerable<IssueType> issueTypes;
        private Task<ObservableCollection<CIName>> issueTypeSelectionTask;
        /// <summary>
        /// Shows the 'Finish' button on the UI.
        /// </summary>
        public sealed override Opt<Name> ContinueActionName
        {
            get { return new Name(JiraIntegrationResources.WizardButtonFinish).ToOpt(); }
        }
        private JiraSettings.JiraIssueTemplate SettingsTemplate
        {
            // The template is looked up by name on every access, so changing CreationTemplate in
            // the settings changes which template this page reads and writes.
            get { return jiraSettings.GetTemplate(jiraSettings.UpdateIssueSettings.CreationTemplate); }
        }

        /// <summary>
        /// Gets or sets the <see cref="IssueType"/> selected by the dropdown.
        /// </summary>
        public IssueType SelectedIssueType
        {
            get { return selectedIssueType; }
            set
            {
                // Raising the change before starting the background work lets validation and
                // bindings see the new value at once; the task reads SelectedIssueType again
                // rather than capturing this value.
                SetProperty(ref selectedIssueType, value, () => SelectedIssueType);
                // do not block the UI, perform this on a different thread
                (issueTypeSelectionTask = Task.Run<ObservableCollection<CIName>>(OnIssueTypeSelection))
                    // when the task is finished, update OutdatedField list on the UI thread
                    .ContinueWith(task =>
                    {
                        // A null result means no issue type was selected or the server listed no
                        // fields for it, and in that case the previous warning list is kept.
                        if (task.Result != null)
                            OutdatedFieldNames = task.Result;
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IssueType"/>s to choose from based on the selected
        /// <see cref="Project"/>.
        /// </summary>
        public IEnumerable<IssueType> IssueTypes
        {
            get { return issueTypes; }
            set { SetProperty(ref issueTypes, value, () => IssueTypes); }
        }

        /// <summary>
        /// Determines if Jira Update Task is enabled.
        /// </summary>
        public bool TaskEnabled
        {
            get { return jiraSettings.UpdateIssueSettings.Enabled; }
            set
            {
                jiraSettings.UpdateIssueSettings.Enabled = value;
                OnPropertyChanged(() => TaskEnabled);
            }
        }

        /// <summary>
        /// Names of saved fields that are not available for the selected issue type.
        /// </summary>
        public ObservableCollection<CIName> OutdatedFieldNames
        {
            get { return outdatedFieldNames; }
            set { SetProperty(ref outdatedFieldNames, value, () => OutdatedFieldNames); }
        }

        /// <summary>
        /// Auto-update statuses configuration view-model.
        /// </summary>
        public AutoUpdateStatusesViewModel StatusesViewModel { get; }

        /// <summary>
        /// Title of the wizard page.
        /// </summary>
        public override Name Title { get; } = new Name(JiraIntegrationResources.WizardTitleConfigureTaskAutoUpdate);
        public ObservableCollection<CIName> outdatedFieldNames = new ObservableCollection<CIName>();

        public ConfigureJiraTaskAutoUpdateViewModel(IJiraApiFactory apiFac, JiraSettings jiraSettings,
            JiraWizardStepsSettings jiraWizardStepsSettings)
        {
            this.jiraSettings = jiraSettings;
            this.jiraWizardStepsSettings = jiraWizardStepsSettings;
            // The API is created lazily from the wizard step settings, so Load picks up the server
            // address and credentials entered on earlier pages rather than those at construction
            // time.
            this.apiFac = () => apiFac.CreateApi(jiraWizardStepsSettings.ServerUrl,
                new Contracts.Credential.Credentials { Username = jiraWizardStepsSettings.UserName,
                    Password = jiraWizardStepsSettings.Password });

            AddValidations();
            // Created after validations are registered; Load and OnIssueTypeSelection both call
            // into it, so it must exist before either runs.
            StatusesViewModel = new AutoUpdateStatusesViewModel(this.jiraSettings);
        }

        /// <summary>
        /// Load page resources.
        /// </summary>
        /// <returns></returns>
        public async Task Load()
        {
            // A fresh API is created on every Load, so credentials changed on an earlier page take
            // effect when this page is shown again.
            api = apiFac();
            await LoadStoredData();
            // SelectedIssueType is set inside LoadStoredData, and that setter already starts a
            // statuses load in the background, so that load is awaited here instead of starting another.
            if (SelectedIssueType != null && issueTypeSelectionTask != null)
                await issueTypeSelectionTask;
        }

        /// <inheritdoc />
        public override ContinueAction Continue()
        {
            SaveDataFromWizardPageToSettings();
            return base.Continue();
        }

        /// <inheritdoc />
        public override void Back()
        {
            try
            {
                // SelectedIssueType may be null when going back, and
                // SaveDataFromWizardPageToSettings would then throw; the failure is swallowed so
                // that navigation back still happens.
                SaveDataFromWizardPageToSettings();
            }
            catch (Exception)
            {
                // IGNORED
            }
            base.Back();
        }

        //---- Validators
        private static string ValidateSelectedIssueType(IssueType i) =>
            (i != null) ? string.Empty : JiraIntegrationResources.ConfigurationDialogValidationSelectIssueType;

        private void AddValidations()
        {
            AddValidation(nameof(SelectedIssueType), () => ValidateSelectedIssueType(SelectedIssueType));
        }
        //---- 

        private async Task LoadDataForProject()
        {
            var iTypes = await api.GetIssueTypesAsync(selectedProject);
            // Sub-task types are left out, so only top-level issue types can be picked.
            IssueTypes = iTypes.Where(i => !i.Subtask);
        }

        /// <summary>
        /// Provide default values.
        /// </summary>
        private async Task LoadStoredData()
        {
            selectedProject = jiraWizardStepsSettings.SelectedProject;

            // Without a project from an earlier step, no issue types are loaded and
            // SelectedIssueType stays null, which fails validation.
            if (selectedProject == null)
                return;

            try
            {
                await LoadDataForProject();
                if (SettingsTemplate.IssueType.HasValue)
                    SelectedIssueType = IssueTypes.FirstOrDefault(it => it.Name.Equals(SettingsTemplate.IssueType.Value));
                else SelectedIssueType = IssueTypes.FirstOrDefault();
            }
            catch (InvalidOperationException e)
            {
                ShowMessage(Mvvm.Binding.Message.Error(e));
            }
        }

        private async Task<ObservableCollection<CIName>> OnIssueTypeSelection()
        {
            if (SelectedIssueType == null)
                return null;
            // load statuses view model
            await StatusesViewModel.Load(api, new Name(selectedProject.Id.ToString()), SelectedIssueType.Name);

            // check if the settings contain any outdated fields
            var savedFields = SettingsTemplate.BodyFields.Keys.AsEnumerable().Select(f => new CIName(f));
            // Outdated means saved in the template's body fields but absent from the server's
            // field list for the selected type; for example saved {Summary, Team} against
            // available {Summary} gives [Team].
            var metadata = await jiraWizardStepsSettings.GetMetadata(api);
            var availableFields = metadata.GetFields(SelectedIssueType.Name).Select(f => new CIName(f.Name.Value));
            // An empty list of available fields is treated as unknown rather than as "every saved
            // field is outdated", so no warning is raised.
            return availableFields.Any()
                ? new ObservableCollection<CIName>(savedFields.Where(f => !availableFields.Contains(f)))
                : null;
        }

        /// <summary>
        /// Save information from the wizard page to the settings object field.
        /// </summary>
        private void SaveDataFromWizardPageToSettings()
        {
            // Throws when no issue type is selected; Continue relies on validation having required
            // a selection.
            SettingsTemplate.IssueType = SelectedIssueType.Name.ToOpt();
            StatusesViewModel.SaveDataToSettings();
        }
    }
}
