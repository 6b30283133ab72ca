// Stand-in of the IDE framework's build before running (ICSharpCode.SharpDevelop, not served): the solution is built as
// the build-solution command does.
namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public class BuildSolutionBeforeExecute : BuildSolution
    {
    }
}
