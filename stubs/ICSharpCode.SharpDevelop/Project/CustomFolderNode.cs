// Stand-in of the IDE framework fork's custom folder node (ICSharpCode.SharpDevelop, not served): a folder of a project
// that the project browser shows with the files on disk in it rather than project items (the test project's reports
// folder); a refresh reads the files again.
using System.Linq;

namespace ICSharpCode.SharpDevelop.Project
{
    public class CustomFolderNode : DirectoryNode
    {
        public CustomFolderNode(string directory, IProject project) : base(directory)
        {
            SetProject(project);
        }

        public override void Refresh()
        {
            Nodes.Clear();
            if (System.IO.Directory.Exists(Directory))
            {
                foreach (var file in System.IO.Directory.GetFiles(Directory).OrderBy(f => f))
                {
                    var node = new FileNode(file);
                    node.SetProject(Project);
                    Nodes.Add(node);
                }
            }
            base.Refresh();
        }
    }
}
