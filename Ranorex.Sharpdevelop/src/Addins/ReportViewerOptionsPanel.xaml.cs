/*
 * Code-behind for an options panel whose content comes from its markup.
 */
using ICSharpCode.SharpDevelop.Gui;

namespace Ranorex.Addins
{
    public partial class ReportViewerOptionsPanel : OptionPanel
    {
        public ReportViewerOptionsPanel()
        {
            InitializeComponent();
        }
    }
}
