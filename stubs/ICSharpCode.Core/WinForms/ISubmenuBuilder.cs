// Stand-in of the IDE framework's Windows Forms submenu builder (ICSharpCode.Core.WinForms, not served): builds the items of a submenu
// named in the manifest.
using System.Windows.Forms;

namespace ICSharpCode.Core.WinForms
{
    public interface ISubmenuBuilder
    {
        ToolStripItem[] BuildSubmenu(Codon codon, object owner);
    }
}
