/*
 * Code-behind for the view of a single Jira field. Two converters decide whether the field and its
 * variables button are visible. The button opens a VariablesEditorDialog prefilled with the
 * current value of the field held in VariableValueText. When the dialog is confirmed, its result
 * is written back to that field; for an array field a new item is appended and filled instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ranorex.Controls.Dialogs.Views;
using Ranorex.Integrations.Jira.ViewModels;
using Ranorex.Mvvm.Converters;

namespace Ranorex.Integrations.Jira.Views
{
    internal partial class JiraSettingsFieldView
    {
        /// <summary>
        /// Visible only for a Field that is not an IgnoredField; null or any non-Field value
        /// collapses.
        /// </summary>
        public static readonly FuncConvertDelegate HideIgnoredFields = (v, _) =>
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            var field = v as Field;
            return field != null && !(field is IgnoredField) ? Visibility.Visible : Visibility.Collapsed;
        };

        /// <summary>
        /// Shown only for enabled fields that are neither priority nor number fields; anything that
        /// is not a Field collapses.
        /// </summary>
        public static readonly FuncConvertDelegate FieldToVariablesButtonVisibilityConv = (v, _) =>
            v is Field field && field.Enabled && !(field is PriorityField) && !(field is NumberField) ? Visibility.Visible : Visibility.Collapsed;

        public JiraSettingsFieldView()
        {
            InitializeComponent();
        }

        private void VariablesButton_Click(object sender, RoutedEventArgs e)
        {
            string selectedValue = GetValueFromContent();

            var variablesDialog = new VariablesEditorDialog(VariableNameText.Content.ToString(), selectedValue)
            {
                Owner = Window.GetWindow(this)
            };

            // ShowDialog returns a nullable bool, so cancelling or closing gives false or null and
            // leaves the field unchanged.
            if (variablesDialog.ShowDialog() == true)
            {
                SetValueToContent(VariableValueText.Content, variablesDialog.Result);
            }
        }

        /// <summary>
        /// A field without a value, or any unmatched type such as ArrayField, yields an empty
        /// string, so the dialog opens blank.
        /// </summary>
        private string GetValueFromContent()
        {
            switch (VariableValueText.Content)
            {
                case UserField userField:
                    return !userField.HasValue ? string.Empty : userField.UserName;
                case StringField stringField:
                    return !stringField.HasValue ? string.Empty : stringField.Value;
                case IssueTypeField issueTypeField:
                    return !issueTypeField.HasValue ? string.Empty : issueTypeField.Value;
                case NumberField numberField:
                    return !numberField.HasValue ? string.Empty : numberField.Value;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Content types not listed here are ignored, and the dialog's result is dropped for them.
        /// </summary>
        private void SetValueToContent(object content, string value)
        {
            switch (content)
            {
                case UserField userField:
                    userField.UserName = value;
                    break;
                case StringField stringField:
                    stringField.Value = value;
                    break;
                case IssueTypeField issueTypeField:
                    issueTypeField.Value = value;
                    break;
                case NumberField numberField:
                    numberField.Value = value;
                    break;
                case ArrayField arrayField:
                    // The new item is added first, then filled by a recursive call that matches it
                    // against the scalar cases above.
                    var newItem = arrayField.CreateNewItem() as Field;
                    arrayField.AddItem(newItem);
                    SetValueToContent(newItem, value);
                    break;
            }
        }

        /// <summary>
        /// Selecting all text when a new array item's text box loads lets typing replace its
        /// contents.
        /// </summary>
        private void NewArrayItem_Loaded(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }
    }
}
