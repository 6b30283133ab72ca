// Stand-in of the IDE framework's project event data (ICSharpCode.SharpDevelop, not served).
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public class ProjectEventArgs : EventArgs
    {
        public ProjectEventArgs(IProject project)
        {
            Project = project;
        }

        public IProject Project { get; }
    }
}
