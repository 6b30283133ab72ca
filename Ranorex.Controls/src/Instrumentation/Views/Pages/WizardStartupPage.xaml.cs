
/*
 * Code-behind of the wizard's startup page; it only loads its XAML.
 */
namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class WizardStartupPage
    {
        public WizardStartupPage()
        {
            InitializeComponent();
        }
    }
}
