
/*
 * Code-behind of the browser instrumentation final page; it only loads its XAML.
 */
namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class InstrumentBrowserFinalPage
    {
        public InstrumentBrowserFinalPage()
        {
            InitializeComponent();
        }
    }
}
