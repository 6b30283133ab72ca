/*
 * A tree node for a file path, with a parent link and a child list that callers fill.
 */
using Ranorex.Common.Types;
using System.Collections.Generic;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal class TreeNode
    {
        /// <summary>
        /// The constructor does not add this node to the parent's Children; the caller must do
        /// that.
        /// </summary>
        public TreeNode(AbsoluteFilePath file, TreeNode parent)
        {
            this.Children = new List<TreeNode>();
            this.File = file;
            this.Parent = parent;
        }

        public List<TreeNode> Children { get; }
        public TreeNode Parent { get; }
        public string Name { get => File.File.Value; }
        public AbsoluteFilePath File { get; }
    }
}
