// Stand-in of the IDE framework's project browser node of a project file (ICSharpCode.SharpDevelop, not served).
using System.IO;

namespace ICSharpCode.SharpDevelop.Project
{
    public class FileNode : AbstractProjectBrowserTreeNode
    {
        public FileNode(string fileName) : base(Path.GetFileName(fileName))
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public IProject Project { get; set; }

        public FileProjectItem ProjectItem { get; set; }
    }
}
