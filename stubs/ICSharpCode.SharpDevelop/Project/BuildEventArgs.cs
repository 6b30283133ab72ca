// Stand-in of the IDE framework's build event data (ICSharpCode.SharpDevelop, not served): the projects built and, when done, the results.
using System;
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop.Project
{
    public class BuildEventArgs : EventArgs
    {
        public BuildEventArgs(IReadOnlyList<IProject> projects, BuildOptions options, BuildResults results = null)
        {
            Projects = projects;
            Options = options;
            Results = results;
        }

        public IReadOnlyList<IProject> Projects { get; }

        public BuildOptions Options { get; }

        public BuildResults Results { get; }
    }
}
