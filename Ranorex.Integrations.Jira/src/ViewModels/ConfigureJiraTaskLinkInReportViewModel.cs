using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Jira.JiraModel;
using Ranorex.Integrations.Jira.Resources;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Converters;
using Ranorex.Mvvm.ViewModels.Navigation;

namespace Ranorex.Integrations.Jira.ViewModels
{
    //---- Wizard page
    /// <summary>
    /// View-model for the configure task link in report wizard page.
    /// </summary>
    internal class ConfigureJiraTaskLinkInReportViewModel : NextWizardPageViewModel
    {
        private readonly Func<IJiraApi> apiFac;
        private readonly JiraSettings jiraSettings;
        private readonly JiraWizardStepsSettings jiraWizardStepsSettings;

        private IJiraApi api;
        private Project selectedProject;
        private IssueType selectedIssueType;
        private IEnumerable<IssueType> issueTypes;

        /// <summary>
        /// Shows the 'Continue' button on the UI.
        /// </summary>
        public sealed override Opt<Name> ContinueActionName
        {
            get { return new Name(JiraIntegrationResources.WizardButtonContinue).ToOpt(); }
        }
        private JiraSettings.CreateJiraLinkSettings LinkSettings
        {
            get { return jiraSettings.CreateLinkSettings; }
        }

        /// <summary>
        /// Gets or sets the <see cref="IssueType"/> selected by the dropdown.
        /// </summary>
        public IssueType SelectedIssueType
        {
            get { return selectedIssueType; }
            set
            {
                SetProperty(ref selectedIssueType, value, () => SelectedIssueType);
                // do not block the UI, perform this on a different thread
                Task.Run<ObservableCollection<CIName>>(OnIssueTypeSelection)
                    // when the task is finished, update OutdatedField list on the UI thread
                    .ContinueWith(task =>
                    {
                        // A null result keeps the previous warning list on screen, for example
                        // after a metadata request fails or no type is selected.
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
        /// Names of saved fields that are not available for the selected issue type.
        /// </summary>
        public ObservableCollection<CIName> OutdatedFieldNames
        {
            get { return outdatedFieldNames; }
            set { SetProperty(ref outdatedFieldNames, value, () => OutdatedFieldNames); }
        }

        /// <summary>
        /// Determines if Jira Link task is enabled.
        /// </summary>
        public bool TaskEnabled
        {
            get { return LinkSettings.Enabled; }
            set
            {
                LinkSettings.Enabled = value;
                OnPropertyChanged(() => TaskEnabled);
            }
        }
        /// <summary>
        /// Title of the wizard page.
        /// </summary>
        public override Name Title { get; } = new Name(JiraIntegrationResources.WizardTitleConfigureTaskLinkInReport);
        public ObservableCollection<CIName> outdatedFieldNames = new ObservableCollection<CIName>();

        /// <summary>
        /// Creates a new instance for <see cref="ConfigureJiraTaskLinkInReportViewModel"/>.
        /// </summary>
        /// <param name="apiFac"></param>
        /// <param name="jiraSettings"></param>
        /// <param name="jiraWizardStepsSettings"></param>
        public ConfigureJiraTaskLinkInReportViewModel(IJiraApiFactory apiFac, JiraSettings jiraSettings,
            JiraWizardStepsSettings jiraWizardStepsSettings)
        {
            this.jiraSettings = jiraSettings;
            this.jiraWizardStepsSettings = jiraWizardStepsSettings;
            // The API is created lazily from the wizard step settings, so the server address and
            // credentials entered on earlier pages are used when Load runs.
            this.apiFac = () => apiFac.CreateApi(jiraWizardStepsSettings.ServerUrl,
                new Contracts.Credential.Credentials { Username = jiraWizardStepsSettings.UserName,
                    Password = jiraWizardStepsSettings.Password });

            AddValidations();
        }

        /// <summary>
        /// Load page resources.
        /// </summary>
        /// <returns></returns>
        public async Task Load()
        {
            // Load creates a new API each time the page is loaded, so credentials edited on an
            // earlier page take effect here.
            api = apiFac();
            await LoadStoredData();
        }

        /// <inheritdoc />
        public override ContinueAction Continue()
        {
            // Validation is expected to have ensured a selection; a null SelectedIssueType throws
            // here.
            LinkSettings.IssueType = SelectedIssueType.Name;
            return base.Continue();
        }

        /// <inheritdoc />
        public override void Back()
        {
            // Going back with no selection keeps the previously saved issue type instead of
            // throwing.
            if (SelectedIssueType != null)
                LinkSettings.IssueType = SelectedIssueType.Name;
            base.Back();
        }

        //---- Validators
        private static string ValidateSelectedIssueType(IssueType i) =>
            (i != null)
                ? string.Empty
                : JiraIntegrationResources.ConfigurationDialogValidationSelectIssueType;

        private void AddValidations()
        {
            AddValidation(nameof(SelectedIssueType), () => ValidateSelectedIssueType(SelectedIssueType));
        }
        //---- 

        private async Task LoadDataForProject()
        {
            var iTypes = await api.GetIssueTypesAsync(selectedProject);
            // Sub-task types are excluded from the dropdown.
            IssueTypes = iTypes.Where(i => !i.Subtask);
        }

        private async Task LoadStoredData()
        {
            selectedProject = jiraWizardStepsSettings.SelectedProject;

            if (selectedProject == null)
                return;

            try
            {
                await LoadDataForProject();
                // A stored name that no longer matches any issue type yields a null selection, so
                // the user has to pick again before continuing.
                if (LinkSettings.IssueType != null)
                    SelectedIssueType = IssueTypes.FirstOrDefault(it => it.Name.Equals(LinkSettings.IssueType));
                else SelectedIssueType = IssueTypes.FirstOrDefault();
            }
            catch (InvalidOperationException e)
            {
                ShowMessage(Mvvm.Binding.Message.Error(e));
            }
        }

        /// <summary>
        /// Use Jira API to get the metadata associated with the issue type and determine outdated fields.
        /// </summary>
        private async Task<ObservableCollection<CIName>> OnIssueTypeSelection()
        {
            try
            {
                if (SelectedIssueType == null)
                    return null;
                // check if the settings contain any outdated fields
                var savedFields = LinkSettings.UrlSettings.Keys.AsEnumerable().Select(f => new CIName(f));
                var metadata = await jiraWizardStepsSettings.GetMetadata(api);
                var availableFields = metadata.GetFields(SelectedIssueType.Name).Select(f => new CIName(f.Name.Value));
                // When the server lists no fields, the result is null, which shows no warning
                // rather than flagging every saved field.
                return availableFields.Any()
                    ? new ObservableCollection<CIName>(savedFields.Where(f => !availableFields.Contains(f)))
                    : null;
            }
            catch (Exception e)
            {
                // Failures are shown as a message instead of going unnoticed in the background
                // task.
                ShowMessage(Mvvm.Binding.Message.Error(e));
                return null;
            }
        }

        #region Converters

        /// <summary>
        /// Collapses or makes visible a warning.
        /// </summary>
        public static readonly FuncConvertDelegate VisibleIfNotEmpty = (v, p) =>
            ((v is ICollection<CIName> l) && l.Any()) ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Format outdated/unknown fields as a warning.
        /// </summary>
        public static readonly FuncConvertDelegate OutdatedFieldsListToStringConv = (v, p) =>
        {
            // Any value other than a CIName collection renders as an empty string; items are
            // joined with ", " into the single warning placeholder.
            var l = v as ICollection<CIName>;
            return l == null
                ? string.Empty
                : string.Format(JiraIntegrationResources.WizardOutdatedFieldsWarning1A, string.Join(", ", l));
        };
        #endregion
    }
}
