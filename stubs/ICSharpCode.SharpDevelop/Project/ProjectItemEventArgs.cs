// Stand-in of the IDE framework's project item event data (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectItemEventArgs : EventArgs
    {
        public ProjectItemEventArgs(IProject project, ProjectItem projectItem)
        {
            Project = project;
            ProjectItem = projectItem;
        }

        public IProject Project { get; }

        public ProjectItem ProjectItem { get; }
    }
}
