// Stand-in of the IDE framework's build of one project before running it (ICSharpCode.SharpDevelop, not served).
namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public class BuildProjectBeforeExecute : AbstractBuildMenuCommand
    {
        readonly IProject project;

        public BuildProjectBeforeExecute(IProject project)
        {
            this.project = project;
        }

        protected override string BuildFileName => project.FileName;

        protected override System.Collections.Generic.IReadOnlyList<IProject> ProjectsToBuild => new[] { project };
    }
}
