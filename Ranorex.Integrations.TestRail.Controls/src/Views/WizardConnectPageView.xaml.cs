namespace Ranorex.Integrations.TestRail.Controls.Views
{
    /// <summary>
    /// Interaction logic for WizardConnectPageView.xaml
    /// </summary>
    public partial class WizardConnectPageView
    {
        /// <summary>
        /// Shown for WelcomePageViewModel through a DataTemplate in the wizard dialog.
        /// </summary>
        public WizardConnectPageView()
        {
            InitializeComponent();
        }
    }
}
