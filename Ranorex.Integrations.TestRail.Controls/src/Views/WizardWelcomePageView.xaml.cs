namespace Ranorex.Integrations.TestRail.Controls.Views
{
    /// <summary>
    /// Interaction logic for WizardWelcomePageView.xaml
    /// </summary>
    public partial class WizardWelcomePageView
    {
        /// <summary>
        /// Welcome layout; its bindings resolve against the inherited DataContext.
        /// </summary>
        public WizardWelcomePageView()
        {
            InitializeComponent();
        }
    }
}
