/*
 * Builds the editable field lists for the Jira settings pages. Each metadata entry becomes a Field
 * through Field.Create, seeded with the value the owner's getter returns. It goes into
 * RequiredFields or OptionalFields according to its Required flag. Field changes are raised again
 * on this view model so owners can forward them. Required fields also raise HasValidationErrors,
 * so the required-fields rule runs again. When ShouldJiraIssueBeIdentifiable is set,
 * IsJiraIssueIdentificationMissing reports whether no string field contains the test case tag
 * variable.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations.Jira.JiraModel;
using Ranorex.Core.Variables;

namespace Ranorex.Integrations.Jira.ViewModels
{
    class JiraSettingsFieldsViewModel : Mvvm.ViewModel
    {
        private readonly Func<MetadataField, object> fieldValueGetter;

        public bool IsJiraIssueIdentificationMissing
        {
            get { return ShouldJiraIssueBeIdentifiable && !DoesAnyFieldContainIdentifyingString(); }
        }

        public bool ShouldJiraIssueBeIdentifiable { get; set; }

        private ObservableCollection<Field> requiredFields = new ObservableCollection<Field>();
        public ObservableCollection<Field> RequiredFields
        {
            get { return requiredFields; }
            set { SetProperty(ref requiredFields, value, nameof(RequiredFields)); }
        }

        private ObservableCollection<Field> optionalFields = new ObservableCollection<Field>();
        public ObservableCollection<Field> OptionalFields
        {
            get { return optionalFields; }
            set { SetProperty(ref optionalFields, value, nameof(OptionalFields)); }
        }

        public JiraSettingsFieldsViewModel(IEnumerable<MetadataField> fieldsInfo, Func<MetadataField, object> fieldValueGetter)
        {
            this.fieldValueGetter = fieldValueGetter.CheckNotNull(nameof(fieldValueGetter));

            Load(fieldsInfo);

            AddValidation(nameof(RequiredFields), () => IsAnyFieldNullOrEmpty(RequiredFields));
        }

        private static string IsAnyFieldNullOrEmpty(IEnumerable<Field> fields)
        {
            // Returns the message when any required field lacks a value, including disabled
            // unsupported or unparsable ones. An empty string means no error, which is also the
            // result when there are no required fields.
            return fields.Any(f => !f.HasValue) ? Ranorex.Integrations.Jira.Resources.JiraIntegrationResources.JiraSettingsFieldsRequiredFields : string.Empty;
        }

        private bool DoesAnyFieldContainIdentifyingString()
        {
            // Only StringField values are searched; string items inside array fields are not.
            return RequiredFields.Concat(OptionalFields).
                   Any(f => f is StringField strField && strField.Value != null && findTestCaseTag.Match(strField.Value).Success);
        }

        /// <summary>
        /// Matches the test case tag variable in $( ) form, ignoring case. It must start the text
        /// or follow whitespace, and must end the text or precede whitespace. Wrapped in brackets
        /// or joined to other text, it does not match.
        /// </summary>
        static Regex findTestCaseTag = new Regex(@"(^|\s)\$\(" + WellKnownVariables.TestCaseTag.Value + @"\)($|\s)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        void Load(IEnumerable<MetadataField> fieldsInfo)
        {
            // Clearing keeps the existing collection instances instead of replacing them.
            requiredFields.Clear();
            optionalFields.Clear();

            foreach (var fieldInfo in fieldsInfo)
            {
                var field = Field.Create(fieldInfo, fieldValueGetter(fieldInfo));
                
                void PropagateChange(PropertyChangedEventArgs e, string propertyToPropagate)
                {
                    // validation property changes are propagated in sub field 
                    if (e.PropertyName != nameof(HasValidationErrors))
                        OnPropertyChanged(propertyToPropagate);
                }

                field.PropertyChanged += (s, e) => PropagateChange(e, "Field_" + fieldInfo.Name.Value + "_propagationchange");

                // Only string fields can change whether the tag is present, so only they trigger
                // the recheck.
                if (field is StringField)
                    field.PropertyChanged += (s, e) => OnPropertyChanged(nameof(IsJiraIssueIdentificationMissing));

                if (fieldInfo.Required)
                {
                    // Raising HasValidationErrors from a required field makes the required-fields
                    // rule run again after each edit.
                    field.PropertyChanged += (s, e) => PropagateChange(e, nameof(HasValidationErrors));
                    requiredFields.Add(field);
                }
                else
                {
                    optionalFields.Add(field);
                }
            }
            // Raised once after loading so the initial validation state is published.
            OnPropertyChanged(nameof(HasValidationErrors));
        }
    }
}
