using System.Windows;

namespace TestExecMonitor
{
    public partial class ModuleProgressDialog : HoverOpacityWindow
    {
        public ModuleProgressDialog()
        {
            // Must run before positioning, which reads the Width and Height set in XAML.
            InitializeComponent();

            // position this window at bottom right corner above taskbar with 6px margin
            Top = SystemParameters.WorkArea.Bottom - Height - 6;
            Left = SystemParameters.WorkArea.Right - Width - 6;
        }
    }
}
