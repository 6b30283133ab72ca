
/*
 * Code-behind of the page shown when no JRE is found; it only loads its XAML.
 */
namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class JRENotFoundPage
    {
        public JRENotFoundPage()
        {
            InitializeComponent();
        }
    }
}
