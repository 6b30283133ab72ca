
/*
 * Code-behind of the browser instrumentation initial page; it only loads its XAML.
 */
namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class InstrumentBrowserInitialPage
    {
        public InstrumentBrowserInitialPage()
        {
            InitializeComponent();
        }
    }
}
