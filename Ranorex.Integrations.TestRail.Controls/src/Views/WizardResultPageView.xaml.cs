namespace Ranorex.Integrations.TestRail.Controls.Views
{
    /// <summary>
    /// Interaction logic for WizardResultPageView.xaml.
    /// </summary>
    public partial class WizardResultPageView
    {
        /// <summary>
        /// Shown for WizardResultViewModel through a DataTemplate in the wizard dialog.
        /// </summary>
        public WizardResultPageView()
        {
            InitializeComponent();
        }
    }
}
