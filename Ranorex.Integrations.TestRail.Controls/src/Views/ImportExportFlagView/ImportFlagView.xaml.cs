/*
 * Code-behind that only builds the view's XAML-defined content on construction.
 */
namespace Ranorex.Integrations.TestRail.Controls.Views.ImportExportFlagView
{
    public partial class ImportFlagView
    {
        public ImportFlagView()
        {
            InitializeComponent();
        }
    }
}
