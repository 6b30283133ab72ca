using System.Windows.Controls;

namespace Ranorex.Controls.SourceControl.Views.Pages
{
    /// <summary>
    /// Page for selecting the source control option.
    /// </summary>
    public partial class SourceControlSelectionPage : UserControl
    {
        public SourceControlSelectionPage()
        {
            InitializeComponent();
        }
    }
}
