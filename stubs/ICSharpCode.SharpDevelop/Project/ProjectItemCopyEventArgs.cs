// Stand-in of the IDE framework fork's project-item copy/move event data (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectItemCopyEventArgs : ProjectItemEventArgs, IProjectProperty
    {
        public ProjectItemCopyEventArgs(IProject project, ProjectItem sourceItem, ProjectItem targetItem, string targetFile, bool isDirectory, ReasonType reason)
            : base(project, targetItem, reason)
        {
            SourceItem = sourceItem;
            TargetItem = targetItem;
            TargetFile = targetFile;
            IsDirectory = isDirectory;
        }

        public ProjectItem SourceItem { get; }

        public ProjectItem TargetItem { get; }

        public string TargetFile { get; }

        public bool IsDirectory { get; }
    }
}
