namespace Ranorex.Integrations.TestRail.Controls.Views
{
    /// <summary>
    /// Interaction logic for WizardView.xaml.
    /// </summary>
    public partial class WizardView
    {
        /// <summary>
        /// Hosts the pages, overlays and navigation of the wizard.
        /// </summary>
        public WizardView()
        {
            InitializeComponent();
        }
    }
}
