/*
 * Code-behind for the app deployment page that only loads its XAML.
 */
using Ranorex.Controls.Instrumentation.ViewModels.Pages;

namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class DeployingAppPage
    {
        public DeployingAppPage()
        {
            InitializeComponent();
        }
    }
}
