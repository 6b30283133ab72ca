// Stand-in of the IDE framework's solution preferences (ICSharpCode.SharpDevelop, not served): the startup project and
// the add-ins' settings of the solution (for this session).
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

        public ICSharpCode.Core.Properties Properties { get; } = new ICSharpCode.Core.Properties();
    }
}
