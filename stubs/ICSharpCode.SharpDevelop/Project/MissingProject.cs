// Stand-in of the IDE framework's missing project (ICSharpCode.SharpDevelop, not served): a project of the solution whose file is not there.
namespace ICSharpCode.SharpDevelop.Project
{
    public class MissingProject : AbstractProject
    {
        public MissingProject(Solution parentSolution, string fileName, string name, string idGuid) : base(parentSolution, fileName, name, idGuid)
        {
        }
    }
}
