// Stand-in of the IDE framework's add-existing-project command (ICSharpCode.SharpDevelop, not served): a project file
// is loaded into the solution of the node (the open solution when none) and written into its solution file.
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ICSharpCode.SharpDevelop.Project.Commands
{
    public static class AddExistingProjectToSolution
    {
        public static IProject AddProject(ISolutionFolderNode solutionFolderNode, string fileName)
        {
            var solution = solutionFolderNode?.Solution ?? ProjectService.OpenSolution;
            var idGuid = (string)XDocument.Load(fileName).Root.Descendants().FirstOrDefault(e => e.Name.LocalName == "ProjectGuid");
            var project = new CompilableProject(solution, fileName, Path.GetFileNameWithoutExtension(fileName))
            {
                IdGuid = idGuid ?? "{" + System.Guid.NewGuid().ToString().ToUpperInvariant() + "}"
            };
            solution.AddProject(project);
            ProjectService.OnProjectAdded(project);
            return project;
        }
    }
}
