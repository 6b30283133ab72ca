/*
 * Builds a throwaway Git repository holding a one-project solution, starts the add-in the way its
 * host does, and follows files through the index by running git itself. Each test gets its own
 * temporary root. Dispose closes the solution held by the static ProjectService and then removes
 * the folder. Index changes may land after the triggering call returns, so they are polled rather
 * than read once.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;
using Xunit;

namespace ICSharpCode.GitAddIn.Tests
{
    /// <summary>
    /// The Git add-in's start command as the IDE runs it (created from the add-in's manifest): a solution opened in a
    /// Git working copy makes Git the source control; a file added to a project, then renamed, goes to the index under
    /// its new name (git on this machine).
    /// </summary>
    public class RegisterEventsCommandTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "gitaddin-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            ProjectService.CloseSolution();
            // A folder that cannot be removed is left behind rather than failing the test.
            try
            {
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void AddedAndRenamedProjectFilesGoToTheIndex()
        {
            Directory.CreateDirectory(Path.Combine(root, "App"));
            // The repository exists before the solution is loaded, so the add-in finds a Git
            // working copy when the solution opens.
            Git("init -q");
            var solutionFile = Path.Combine(root, "App.sln");
            File.WriteAllText(solutionFile, "Microsoft Visual Studio Solution File, Format Version 12.00\r\n" +
                "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"App\", \"App\\App.csproj\", \"{6B1C9E4F-1D7A-4E3B-9C51-2F4A8D7E0B13}\"\r\nEndProject\r\n");
            File.WriteAllText(Path.Combine(root, "App", "App.csproj"),
                "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n  <ItemGroup>\n    <Compile Include=\"Program.cs\" />\n  </ItemGroup>\n</Project>\n");
            File.WriteAllText(Path.Combine(root, "App", "Program.cs"), "class Program { static void Main() { } }\n");

            // the host loads the add-in from its manifest and runs its autostart commands
            AddInTree.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ICSharpCode.GitAddIn.addin"));
            foreach (var codon in AddInTree.BuildCodons("/Workspace/Autostart", null))
                ((ICommand)codon.BuildItem(null)).Run();
            ProjectService.LoadSolution(solutionFile);
            Assert.Same(GitSourceControl.Instance, SourceControlService.CurrentSourceControl);

            var project = ProjectService.OpenSolution.Projects.Single();
            var helper = Path.Combine(root, "App", "Helper.cs");
            File.WriteAllText(helper, "class Helper { }\n");
            ProjectService.AddProjectItem(project, new FileProjectItem(project, ItemType.Compile, "Helper.cs"));
            // Adding the item should stage App/Helper.cs; git prints paths relative to the root
            // with forward slashes.
            WaitFor(() => Staged() == "App/Helper.cs");

            var util = Path.Combine(root, "App", "Util.cs");
            FileService.RenameFile(helper, util, false);
            // Staged compares the whole list, so this holds only once Helper.cs has left the index
            // and Util.cs alone is staged.
            WaitFor(() => Staged() == "App/Util.cs");
            Assert.Equal(StatusKind.Added, GitSourceControl.Instance.GetStatus(util));
            // Program.cs is in the project but was never added, so it stays unversioned.
            Assert.Equal(StatusKind.NotVersioned, GitSourceControl.Instance.GetStatus(Path.Combine(root, "App", "Program.cs")));
        }

        private string Staged()
        {
            // Git prints one name per line; joining them with commas means several staged files
            // never equal a single expected name.
            return string.Join(",", Git("diff --cached --name-only").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Checks up to 100 times, 100 ms apart, about ten seconds in all; the final assertion
            // checks once more so a timeout fails the test.
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
            Assert.True(condition());
        }

        private string Git(string arguments)
        {
            var startInfo = new ProcessStartInfo("git", arguments)
            {
                WorkingDirectory = root,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(startInfo))
            {
                // Standard output is read to its end before waiting, so a full pipe cannot stall
                // git while the test waits for it to exit.
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
