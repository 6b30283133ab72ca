// Stand-in of the IDE framework's project browser node (ICSharpCode.SharpDevelop, not served): a Windows Forms tree
// node with an overlay image (e.g. its source-control state); a refreshed node is announced to the add-ins; its sub
// nodes for the project's own tree walks.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common.Extensions;

namespace ICSharpCode.SharpDevelop.Project
{
    public abstract class AbstractProjectBrowserTreeNode : TreeNode, TreeOperationExtensions.IGetChildren<AbstractProjectBrowserTreeNode>
    {
        public static event TreeViewEventHandler OnNodeRefreshed;

        protected AbstractProjectBrowserTreeNode(string text) : base(text)
        {
        }

        public Image Overlay { get; set; }

        /// <summary>The project of the node or of its nearest parent that has one.</summary>
        public virtual IProject Project => (Parent as AbstractProjectBrowserTreeNode)?.Project;

        public DirectoryNode ParentDirectory
        {
            get
            {
                for (var node = Parent; node != null; node = node.Parent)
                {
                    if (node is DirectoryNode directory)
                        return directory;
                }
                return null;
            }
        }

        public IEnumerable<AbstractProjectBrowserTreeNode> GetChildren() => Nodes.OfType<AbstractProjectBrowserTreeNode>();

        /// <summary>Takes the label the user typed; false when the node keeps its old one.</summary>
        public virtual bool AfterLabelEdit(string newName)
        {
            return false;
        }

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
