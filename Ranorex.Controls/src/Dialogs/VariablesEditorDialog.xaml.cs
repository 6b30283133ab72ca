using System.Windows;

namespace Ranorex.Controls.Dialogs.Views
{
    /// <summary>
    /// Edits the value of one variable or field; the value may hold variable tags such as $(TestCaseName).
    /// </summary>
    internal partial class VariablesEditorDialog : Window
    {
        public VariablesEditorDialog(string variableName, string value)
        {
            InitializeComponent();
            Title = variableName;
            VariableNameLabel.Content = variableName;
            ValueTextBox.Text = value ?? string.Empty;
            Result = value;
        }

        /// <summary>
        /// The edited value; the value given when the dialog was not confirmed.
        /// </summary>
        public string Result { get; private set; }

        private void ApplyClicked(object sender, RoutedEventArgs e)
        {
            Result = ValueTextBox.Text;
            DialogResult = true;
        }
    }
}
