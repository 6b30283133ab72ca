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

        public string FileExtension => Path.GetExtension(FileName);

        public bool DrawBold
        {
            get => NodeFont != null && NodeFont.Bold;
            set => NodeFont = value ? new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont, System.Drawing.FontStyle.Bold) : null;
        }

        IProject project;

        public override IProject Project => project ?? base.Project;

        public void SetProject(IProject value) => project = value;

        public FileProjectItem ProjectItem { get; set; }

        public FileNodeStatus FileNodeStatus
        {
            get
            {
                if (!File.Exists(FileName))
                {
                    return FileNodeStatus.Missing;
                }
                if (ProjectItem == null)
                {
                    return FileNodeStatus.None;
                }
                return string.IsNullOrEmpty(ProjectItem.DependentUpon) ? FileNodeStatus.InProject : FileNodeStatus.BehindFile;
            }
        }
    }
}
