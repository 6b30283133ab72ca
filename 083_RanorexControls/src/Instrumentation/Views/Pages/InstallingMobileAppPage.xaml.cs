using Ranorex.Controls.Instrumentation.ViewModels.Pages.Mobile;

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
