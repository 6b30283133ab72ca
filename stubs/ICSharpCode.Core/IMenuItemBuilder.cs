// Stand-in of the IDE framework's menu item builder (ICSharpCode.Core, not served): a manifest item whose class makes
// the menu items itself.
using System.Collections;

namespace ICSharpCode.Core
{
    public interface IMenuItemBuilder
    {
        ICollection BuildItems(Codon codon, object owner);
    }
}
