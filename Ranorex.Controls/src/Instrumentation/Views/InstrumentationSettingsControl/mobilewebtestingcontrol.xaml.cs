/*
 * User control whose hyperlink opens an online help topic about creating a mobile test.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Controls.Instrumentation.Views.InstrumentationSettingsControl
{
    public partial class MobileWebTestingControl : UserControl
    {
        internal HelpKeyword CreateMobileTestHyperLinkUrl => HelpKeywords.WizardCreateYourMobileTest;

        public MobileWebTestingControl()
        {
            InitializeComponent();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The URI carried by the event is ignored; navigation always goes through the help
            // service keyword.
            HelpService.ShowOnlineHelp(CreateMobileTestHyperLinkUrl);
        }
    }
}
