using System.Windows.Controls;

namespace Ranorex.Sharpdevelop.RxCodeModuleEditor.Src.View
{
    /// <summary>
    /// The code toolbar of the code editor bar (RxCodeEditorBar.xaml places it, enabled by the bar's view model).
    /// </summary>
    public class RxCodeToolbar : System.Windows.Controls.ToolBar
    {
    }
}
