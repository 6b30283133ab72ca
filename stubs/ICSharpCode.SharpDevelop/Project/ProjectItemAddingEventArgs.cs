// Stand-in of the IDE framework's project item adding event data (ICSharpCode.SharpDevelop, not served): an item about to be added; a handler may cancel.
using System.ComponentModel;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectItemAddingEventArgs : CancelEventArgs
    {
        public ProjectItemAddingEventArgs(IProject project, ProjectItem projectItem)
        {
            Project = project;
            ProjectItem = projectItem;
        }

        public IProject Project { get; }

        public ProjectItem ProjectItem { get; }
    }
}
