// Stand-in of the IDE framework's solution preferences (ICSharpCode.SharpDevelop, not served): the startup project.
namespace ICSharpCode.SharpDevelop.Project
{
    public class SolutionPreferences
    {
        readonly Solution solution;

        public SolutionPreferences(Solution solution)
        {
            this.solution = solution;
        }

        public IProject StartupProject { get; set; }
    }
}
