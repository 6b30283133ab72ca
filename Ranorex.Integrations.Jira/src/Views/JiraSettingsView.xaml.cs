/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace Ranorex.Integrations.Jira.Views
{
    internal partial class JiraSettingsView : UserControl
    {
        public JiraSettingsView()
        {
            InitializeComponent();
        }
    }
}
