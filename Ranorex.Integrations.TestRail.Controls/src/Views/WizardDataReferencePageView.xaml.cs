namespace Ranorex.Integrations.TestRail.Controls.Views
{
    /// <summary>
    /// Interaction logic for WizardDataReferencePageView.xaml
    /// </summary>
    public partial class WizardDataReferencePageView
    {
        /// <summary>
        /// Layout only; the bindings point at CurrentImportExportViewModel on the DataContext.
        /// </summary>
        public WizardDataReferencePageView()
        {
            InitializeComponent();
        }
    }
}
