// Stand-in of the IDE framework's class browser (ICSharpCode.SharpDevelop.Gui.ClassBrowser, not served): the tree node
// of a class; context menu builders read its class.
using ICSharpCode.SharpDevelop.Dom;

namespace ICSharpCode.SharpDevelop.Gui.ClassBrowser
{
    public class ClassNode : System.Windows.Forms.TreeNode
    {
        public ClassNode(IClass c) : base(c.Name)
        {
            Class = c;
        }

        public IClass Class { get; }
    }
}
