// Stand-in of the IDE framework's class browser (ICSharpCode.SharpDevelop.Gui.ClassBrowser, not served): the tree node
// of a class member; context menu builders read its member.
using ICSharpCode.SharpDevelop.Dom;

namespace ICSharpCode.SharpDevelop.Gui.ClassBrowser
{
    public class MemberNode : System.Windows.Forms.TreeNode
    {
        public MemberNode(IMember member) : base(member.Name)
        {
            Member = member;
        }

        public IMember Member { get; }
    }
}
