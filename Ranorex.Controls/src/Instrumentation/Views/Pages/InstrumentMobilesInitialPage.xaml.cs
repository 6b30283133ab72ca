
/*
 * Code-behind of the mobile instrumentation initial page; it only loads its XAML.
 */
namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class InstrumentMobilesInitialPage
    {
        public InstrumentMobilesInitialPage()
        {
            InitializeComponent();
        }
    }
}
