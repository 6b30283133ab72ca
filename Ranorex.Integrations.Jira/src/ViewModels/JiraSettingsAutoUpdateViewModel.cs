/*
 * Backs the settings page for updating existing Jira issues. The update switches and the
 * attachment list map directly onto JiraSettings.UpdateIssueSettings. After Load, it also holds a
 * fields editor and a statuses editor. Field values are read from and written to the body fields
 * of the issue template named by UpdateIssueSettings.CreationTemplate. Field edits reach that
 * template only when SaveSettings runs, whereas toggles and attachments change the settings at
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Jira.JiraModel;
using Ranorex.Integrations.Jira.Services;
using Ranorex.Integrations.Jira.Settings;
using Ranorex.Mvvm.Commands;

using static Ranorex.Integrations.Jira.Settings.JiraSettings;

namespace Ranorex.Integrations.Jira.ViewModels
{
    sealed class JiraSettingsAutoUpdateViewModel : Mvvm.ViewModel
    {
        readonly JiraSettings settings;
        readonly IFileDialogService fileDialogService;

        AutoUpdateStatusesViewModel statusesViewModel;
        public AutoUpdateStatusesViewModel StatusesViewModel
        {
            get { return statusesViewModel; }
            set { SetProperty(ref statusesViewModel, value, nameof(StatusesViewModel)); }
        }

        JiraSettingsFieldsViewModel fieldsVm;
        public JiraSettingsFieldsViewModel FieldsVm
        {
            get { return fieldsVm; }
            set { SetProperty(ref fieldsVm, value, nameof(FieldsVm)); }
        }

        public bool UpdateTaskEnabled
        {
            get { return settings.UpdateIssueSettings.Enabled; }
            set
            {
                settings.UpdateIssueSettings.Enabled = value;
                OnPropertyChanged(nameof(UpdateTaskEnabled));
            }
        }

        public bool ShouldUploadVideo
        {
            get => settings.UpdateIssueSettings.ShouldUploadVideo;
            set
            {
                settings.UpdateIssueSettings.ShouldUploadVideo = value;
                OnPropertyChanged(nameof(ShouldUploadVideo));
            }
        }

        public string[] Attachments
        {
            get { return settings.UpdateIssueSettings.Attachments; }
        }

        public ICommand CommandSearchAttachment { get; private set; }

        public ICommand CommandDeleteAttachment { get; private set; }

        /// <summary>
        /// Looked up on every use, so a change of CreationTemplate is picked up on the next read or
        /// save.
        /// </summary>
        JiraIssueTemplate SettingsTemplate
            => settings.GetTemplate(settings.UpdateIssueSettings.CreationTemplate);

        public JiraSettingsAutoUpdateViewModel(JiraSettings settings, IFileDialogService fileDialogService)
        {
            this.settings = settings.CheckNotNull(nameof(settings));
            this.fileDialogService = fileDialogService.CheckNotNull(nameof(fileDialogService));

            CommandSearchAttachment = new DelegateCommand(SearchAttachment).InvalidateWhen(this).Changes();
            CommandDeleteAttachment = new DelegateCommand<string>(DeleteAttachment).InvalidateWhen(this).Changes();
        }


        public void Load(IEnumerable<MetadataField> fields, IEnumerable<JiraStatus> statuses)
        {
            // Requiring identification makes the fields editor report when no string field
            // contains the test case tag variable.
            FieldsVm = new JiraSettingsFieldsViewModel(fields, GetFieldValue)
            {
                ShouldJiraIssueBeIdentifiable = true
            };

            StatusesViewModel = new AutoUpdateStatusesViewModel(settings, statuses);

            // Sub view model changes are raised again here under a descriptive name, so listeners
            // of this view model hear about them.
            FieldsVm.PropertyChanged += (s, e) => OnPropertyChanged("Propagate sub vm " + s + " change.");
            StatusesViewModel.PropertyChanged += (s, e) => OnPropertyChanged("Propagate sub vm " + s + " change.");
        }

        public void SaveSettings()
        {
            // Statuses are saved even if the fields editor is missing; before Load both are null,
            // so nothing is written.
            StatusesViewModel?.SaveDataToSettings();

            if (FieldsVm == null)
                return;

            // Body templates are used because the issue template stores a request body. Skipping
            // disabled fields keeps their throwing template methods from running.
            foreach (var field in FieldsVm.RequiredFields.Where(f => f.Enabled))
                SetFieldValue(field, field.GetBodyTemplate());

            foreach (var field in FieldsVm.OptionalFields.Where(f => f.Enabled))
                SetFieldValue(field, field.GetBodyTemplate());
        }

        object GetFieldValue(MetadataField field)
        {
            // A missing key gives null, which Field.Create treats as no stored value.
            if (!SettingsTemplate.BodyFields.TryGetValue(field.Name.Value, out var value))
                return null;

            return value;
        }

        void SetFieldValue(Field field, object value)
        {
            // Fields without a value are removed rather than stored as null, so empty optional
            // fields leave the template.
            if (!field.HasValue)
            {
                SettingsTemplate.RemoveField(field.Name);
                return;
            }

            SettingsTemplate.AddOrUpdateField(field.Name, value);
        }

        void SearchAttachment()
        {
            fileDialogService.Multiselect = true;

            // A null dialog result counts as cancelled.
            if (fileDialogService.ShowDialog() ?? false)
            {
                foreach (var file in fileDialogService.SelectedFiles)
                    settings.UpdateIssueSettings.AddAttachmnet(file);

                // Raised once after all chosen files are added.
                OnPropertyChanged(nameof(Attachments));
            }
        }

        void DeleteAttachment(string attachmentPath)
        {
            settings.UpdateIssueSettings.DeleteAttachmnet(attachmentPath);
            OnPropertyChanged(nameof(Attachments));
        }
    }
}
