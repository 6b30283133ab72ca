namespace Ranorex.Integrations.TestRail.Controls.Views
{
    /// <summary>
    /// Interaction logic for WizardExportPageView.xaml
    /// </summary>
    public partial class WizardExportPageView
    {
        /// <summary>
        /// Export tree binding and select commands are defined in XAML.
        /// </summary>
        public WizardExportPageView()
        {
            InitializeComponent();
        }
    }
}
