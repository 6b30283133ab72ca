// Stand-in of the IDE framework's unknown project (ICSharpCode.SharpDevelop, not served): a project of the solution of a kind the IDE does not
// read (not a C# or VB project file).
namespace ICSharpCode.SharpDevelop.Project
{
    public class UnknownProject : AbstractProject
    {
        public UnknownProject(Solution parentSolution, string fileName, string name, string idGuid) : base(parentSolution, fileName, name, idGuid)
        {
        }
    }
}
