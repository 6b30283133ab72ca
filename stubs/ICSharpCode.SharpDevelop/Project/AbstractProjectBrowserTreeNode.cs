// Stand-in of the IDE framework's project browser node (ICSharpCode.SharpDevelop, not served): a Windows Forms tree
// node with an overlay image (e.g. its source-control state); a refreshed node is announced to the add-ins.
using System.Drawing;
using System.Windows.Forms;

namespace ICSharpCode.SharpDevelop.Project
{
    public abstract class AbstractProjectBrowserTreeNode : TreeNode
    {
        public static event TreeViewEventHandler OnNodeRefreshed;

        protected AbstractProjectBrowserTreeNode(string text) : base(text)
        {
        }

        public Image Overlay { get; set; }

        public virtual void Refresh()
        {
            OnNodeRefreshed?.Invoke(TreeView, new TreeViewEventArgs(this));
            foreach (TreeNode node in Nodes)
            {
                (node as AbstractProjectBrowserTreeNode)?.Refresh();
            }
        }
    }
}
