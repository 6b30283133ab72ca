/*
 * Code-behind for the TFS configuration panel; it binds the TFS view model as data context and
 * sends hyperlink clicks to online help.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Common.Validation;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs.SourceControl.ViewModels.Tfs;

namespace Ranorex.Libs.SourceControl.Controls.Tfs
{
    /// <summary>
    /// Interaction logic for TfsConfigurationControl.xaml
    /// </summary>
    internal partial class TfsConfigurationControl : UserControl
    {
        public TfsConfigurationControl(TfsConfigurationVm svnConfigVm)
        {
            // The argument passes through CheckNotNull and is set as DataContext before
            // InitializeComponent builds the panel.
            DataContext = svnConfigVm.CheckNotNull(nameof(svnConfigVm));

            InitializeComponent();
        }

        /// <summary>
        /// Always opens the test suite structure help topic, whatever the hyperlink points to.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.RanorexTestSuiteStructure);
        }
    }
}
