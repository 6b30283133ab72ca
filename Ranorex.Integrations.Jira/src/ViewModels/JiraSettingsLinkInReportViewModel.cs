/*
 * Backs the settings page that adds a Jira link to the report. LinkTaskEnabled maps directly onto
 * CreateLinkSettings.Enabled. After Load, a fields editor holds values taken from
 * CreateLinkSettings.UrlSettings. Unlike the update page, SaveSettings stores each field in URL
 * form as text, one entry per field name, and removes entries for fields without a value.
 */
using System.Collections.Generic;
using System.Linq;

using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations.Jira.JiraModel;
using Ranorex.Integrations.Jira.Settings;

namespace Ranorex.Integrations.Jira.ViewModels
{
    sealed class JiraSettingsLinkInReportViewModel : Mvvm.ViewModel
    {
        readonly JiraSettings settings;

        JiraSettingsFieldsViewModel fieldsVm;
        public JiraSettingsFieldsViewModel FieldsVm
        {
            get { return fieldsVm; }
            set { SetProperty(ref fieldsVm, value, nameof(FieldsVm)); }
        }

        public bool LinkTaskEnabled
        {
            get { return settings.CreateLinkSettings.Enabled; }
            set
            {
                settings.CreateLinkSettings.Enabled = value;
                OnPropertyChanged(nameof(LinkTaskEnabled));
            }
        }

        public JiraSettingsLinkInReportViewModel(JiraSettings settings)
        {
            this.settings = settings.CheckNotNull(nameof(settings));
        }

        public void Load(IEnumerable<MetadataField> fields)
        {
            FieldsVm = new JiraSettingsFieldsViewModel(fields, GetFieldValue);
            FieldsVm.PropertyChanged += (s, e) => OnPropertyChanged("Propagate sub vm " + s + " change.");
        }

        public void SaveSettings()
        {
            if (FieldsVm == null)
                return;

            foreach (var file in FieldsVm.RequiredFields.Where(f => f.Enabled))
                SetFieldValue(file, file.GetUrlTemplate());

            foreach (var file in FieldsVm.OptionalFields.Where(f => f.Enabled))
                SetFieldValue(file, file.GetUrlTemplate());
        }

        object GetFieldValue(MetadataField field)
        {
            // The issue type comes from its own setting. Its field is an IssueTypeField, which is
            // disabled, so SaveSettings never writes it into UrlSettings.
            if (field.TypeName.Value == "issuetype")
                return settings.CreateLinkSettings.IssueType;

            if (!settings.CreateLinkSettings.UrlSettings.TryGetValue(field.Name.Value, out var value))
                return null;

            return value;
        }

        void SetFieldValue(Field field, object value)
        {
            if (!field.HasValue)
            {
                settings.CreateLinkSettings.UrlSettings.Remove(field.Name.Value);
                return;
            }

            // URL templates are stored as text; for example, a string array field with items a and
            // b is stored in its joined form.
            settings.CreateLinkSettings.UrlSettings[field.Name.Value] = value.ToString();
        }
    }
}
