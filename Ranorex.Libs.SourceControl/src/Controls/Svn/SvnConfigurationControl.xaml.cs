/*
 * Code-behind for the SVN configuration panel; it takes the SVN view model as data context and
 * routes hyperlink navigation to online help.
 */
using System.Windows;
using System.Windows.Controls;
using Ranorex.Common.Validation;
using Ranorex.Core.Utils.Help;
using Ranorex.Libs.SourceControl.ViewModels.Svn;

namespace Ranorex.Libs.SourceControl.Controls.Svn
{
    /// <summary>
    /// Interaction logic for SvnConfigurationControl.xaml
    /// </summary>
    internal partial class SvnConfigurationControl : UserControl
    {
        public SvnConfigurationControl(SvnConfigurationVm svnConfigVm)
        {
            // DataContext is assigned from the CheckNotNull result before InitializeComponent
            // creates the bound elements.
            DataContext = svnConfigVm.CheckNotNull(nameof(svnConfigVm));

            InitializeComponent();
        }

        /// <summary>
        /// Ignores the navigation target and the event arguments, always showing the test suite
        /// structure help page.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RoutedEventArgs e)
        {
            HelpService.ShowOnlineHelp(HelpKeywords.RanorexTestSuiteStructure);
        }
    }
}
