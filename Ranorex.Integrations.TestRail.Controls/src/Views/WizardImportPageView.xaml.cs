namespace Ranorex.Integrations.TestRail.Controls.Views
{
    /// <summary>
    /// Interaction logic for WizardImportPageView.xaml
    /// </summary>
    public partial class WizardImportPageView
    {
        /// <summary>
        /// Shown for ImportExportPageViewModel through a DataTemplate in the wizard dialog.
        /// </summary>
        public WizardImportPageView()
        {
            InitializeComponent();
        }
    }
}
