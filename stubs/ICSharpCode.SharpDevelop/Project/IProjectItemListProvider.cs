// Stand-in of the IDE framework's project item list provider (ICSharpCode.SharpDevelop, not served): adds and removes a project's items
// without the project service's events.
namespace ICSharpCode.SharpDevelop.Project
{
    public interface IProjectItemListProvider
    {
        void AddProjectItem(ProjectItem item);

        bool RemoveProjectItem(ProjectItem item);
    }
}
