// Stand-in of the IDE framework's build-solution command (ICSharpCode.SharpDevelop, not served): builds the open solution.
namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public class BuildSolution : AbstractBuildMenuCommand
    {
        protected override string BuildFileName => ProjectService.OpenSolution.FileName;
    }
}
