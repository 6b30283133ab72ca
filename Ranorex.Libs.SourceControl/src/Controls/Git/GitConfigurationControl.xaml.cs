/*
 * Code-behind for the Git configuration panel; it binds the Git view model as data context and
 * opens the test suite structure help topic when its hyperlink is followed.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Common.Validation;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs.SourceControl.ViewModels;
using Ranorex.Libs.SourceControl.ViewModels.Git;

namespace Ranorex.Libs.SourceControl.Controls.Git
{
    /// <summary>
    /// Interaction logic for GitConfigurationControl.xaml
    /// </summary>
    internal partial class GitConfigurationControl : UserControl
    {
        public GitConfigurationControl(GitConfigurationVm gitConfigVm)
        {
            // The view model is checked with CheckNotNull and becomes DataContext before
            // InitializeComponent builds the XAML tree.
            DataContext = gitConfigVm.CheckNotNull(nameof(gitConfigVm));

            InitializeComponent();
        }

        /// <summary>
        /// The hyperlink's own target is ignored; the fixed test suite structure help topic is
        /// always shown.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.RanorexTestSuiteStructure);
        }
    }
}
