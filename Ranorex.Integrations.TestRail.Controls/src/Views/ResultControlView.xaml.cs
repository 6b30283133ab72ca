/*
 * Code-behind that only builds the view's XAML-defined content on construction.
 */
namespace Ranorex.Integrations.TestRail.Controls.Views
{
    public partial class ResultControlView
    {
        public ResultControlView()
        {
            InitializeComponent();
        }
    }
}
