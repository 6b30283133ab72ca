// Stand-in of the IDE framework's project binding service (ICSharpCode.SharpDevelop, not served): the notice that a
// project file was loaded.
using System;

namespace ICSharpCode.SharpDevelop.Project
{
    public static class ProjectBindingService
    {
        public static event EventHandler<ProjectLoadedEventArgs> ProjectLoaded;

        public static void OnProjectLoaded(IProject project)
        {
            ProjectLoaded?.Invoke(null, new ProjectLoadedEventArgs(project));
        }

        public class ProjectLoadedEventArgs : EventArgs
        {
            public ProjectLoadedEventArgs(IProject project)
            {
                Project = project;
            }

            public IProject Project { get; }
        }
    }
}
