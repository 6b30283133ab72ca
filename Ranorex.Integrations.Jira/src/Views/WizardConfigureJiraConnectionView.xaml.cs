/*
 * Code-behind for a user control that does nothing beyond loading its XAML-defined content.
 */
using System.Windows.Controls;

namespace Ranorex.Integrations.Jira.Views
{
    internal partial class WizardConfigureJiraConnectionView : UserControl
    {
        public WizardConfigureJiraConnectionView()
        {
            InitializeComponent();
        }
    }
}
