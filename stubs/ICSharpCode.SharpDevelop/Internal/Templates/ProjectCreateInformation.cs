// Stand-in of the IDE framework's project creation information (ICSharpCode.SharpDevelop.Internal.Templates, not
// served): where a project template creates its project, and the projects it created.
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Project;

namespace ICSharpCode.SharpDevelop.Internal.Templates
{
    public class ProjectCreateInformation
    {
        public Solution Solution { get; set; }

        public string SolutionPath { get; set; }

        public string SolutionName { get; set; }

        public string ProjectName { get; set; }

        public string ProjectBasePath { get; set; }

        public List<IProject> CreatedProjects { get; } = new List<IProject>();
    }
}
