// Stand-in of the IDE framework's properties pad (ICSharpCode.SharpDevelop.Gui, not served): a Windows Forms property
// grid, one for the workbench, showing the selected object of the active view.
using System.Windows.Forms;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class PropertyPad : AbstractPadContent
    {
        static PropertyGrid grid;

        public static PropertyGrid Grid => grid ?? (grid = new PropertyGrid());

        public override object Control => Grid;
    }
}
