// Stand-in of the IDE framework's Windows Forms host (ICSharpCode.SharpDevelop.Gui, not served): the WPF element that
// hosts a Windows Forms control inside a WPF pad or view.
using System.Windows.Forms.Integration;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class SDWindowsFormsHost : WindowsFormsHost
    {
    }
}
