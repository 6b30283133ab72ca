// Stand-in of the IDE framework's project browser node of a folder (ICSharpCode.SharpDevelop, not served).
using System.IO;

namespace ICSharpCode.SharpDevelop.Project
{
    public class DirectoryNode : AbstractProjectBrowserTreeNode
    {
        public DirectoryNode(string directory) : base(Path.GetFileName(directory))
        {
            Directory = directory;
        }

        public string Directory { get; }

        public IProject Project { get; set; }

        /// <summary>Builds the nodes below again (the whole project browser tree, from the open solution).</summary>
        public void RecreateSubNodes()
        {
            ProjectBrowserPad.Instance.ProjectBrowserControl.RefreshView();
        }
    }
}
