// Stand-in of the IDE framework's project browser node of a solution item (ICSharpCode.SharpDevelop, not served).
using System.IO;

namespace ICSharpCode.SharpDevelop.Project
{
    public class SolutionItemNode : AbstractProjectBrowserTreeNode
    {
        public SolutionItemNode(string fileName) : base(Path.GetFileName(fileName))
        {
            FileName = fileName;
        }

        public string FileName { get; }

        public SolutionItem SolutionItem { get; set; }
    }
}
