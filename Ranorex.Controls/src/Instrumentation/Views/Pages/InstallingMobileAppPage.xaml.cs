
/*
 * Code-behind that only loads the page's XAML.
 */
namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class InstallingMobileAppPage
    {
        public InstallingMobileAppPage()
        {
            InitializeComponent();
        }
    }
}
