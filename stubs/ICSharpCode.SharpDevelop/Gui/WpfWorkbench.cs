// Stand-in of the IDE framework's WPF main window (ICSharpCode.SharpDevelop.Gui, not served): the fork's menu update
// asks WPF to query the commands of its menu and toolbar items again (their enabled state).
using System.Windows;
using System.Windows.Input;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class WpfWorkbench : Window
    {
        public void UpdateMenuRx()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
