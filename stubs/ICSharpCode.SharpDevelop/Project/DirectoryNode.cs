// Stand-in of the IDE framework's project browser node of a folder (ICSharpCode.SharpDevelop, not served).
using System.IO;
using System.Linq;

namespace ICSharpCode.SharpDevelop.Project
{
    public class DirectoryNode : AbstractProjectBrowserTreeNode
    {
        public DirectoryNode(string directory) : base(Path.GetFileName(directory))
        {
            Directory = directory;
        }

        public string Directory { get; }

        IProject project;

        public override IProject Project => project ?? base.Project;

        public void SetProject(IProject value) => project = value;

        /// <summary>The folder item of the project (a Folder item), if it has one.</summary>
        public FileProjectItem ProjectItem => Project?.Items.OfType<FileProjectItem>()
            .FirstOrDefault(i => i.ItemType == ItemType.Folder && ICSharpCode.Core.FileUtility.IsEqualFileName(i.FileName.TrimEnd('\\', '/'), Directory));

        public FileNodeStatus FileNodeStatus
        {
            get
            {
                if (!System.IO.Directory.Exists(Directory))
                {
                    return FileNodeStatus.Missing;
                }
                return ProjectItem != null ? FileNodeStatus.InProject : FileNodeStatus.None;
            }
        }

        /// <summary>The folder relative to its project's folder.</summary>
        public string RelativePath => Project == null ? Directory : ICSharpCode.Core.FileUtility.GetRelativePath(Project.Directory, Directory);

        /// <summary>The sub nodes are built (the tree is built whole).</summary>
        public bool IsInitialized => true;

        /// <summary>Builds the nodes below again (the whole project browser tree, from the open solution).</summary>
        public void RecreateSubNodes()
        {
            ProjectBrowserPad.Instance.ProjectBrowserControl.RefreshView();
        }
    }
}
