// Stand-in of the IDE framework's project browser node of a project (ICSharpCode.SharpDevelop, not served): the project's folder.
namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectNode : DirectoryNode
    {
        public ProjectNode(IProject project) : base(project.Directory)
        {
            SetProject(project);
            Text = project.Name;
        }
    }
}
