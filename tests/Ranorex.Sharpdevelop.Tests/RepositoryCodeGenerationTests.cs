using System;
using System.IO;
using System.Linq;
using System.Threading;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Xunit;

namespace Ranorex.Sharpdevelop.Tests
{
    /// <summary>
    /// The add-in loaded as the IDE host loads it (its .addin manifest, the autostart commands, the workbench): opening a
    /// solution runs the code generation of its repository. Here it goes up to the element engine, whose licence check
    /// refuses (the check stays in force), and the repository gets a code-update error in the error list, no code.
    /// </summary>
    public class RepositoryCodeGenerationTests : IDisposable
    {
        private static readonly object addIn = LoadAddIn();
        private readonly string root = Path.Combine(Path.GetTempPath(), "codegen-" + Guid.NewGuid().ToString("N"));

        private static object LoadAddIn()
        {
            AddInTree.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ranorex.Sharpdevelop.addin"));
            // GlobalAutostart's Run names the code editor bar, a WPF control: Mono has no WPF, so it cannot run here
            foreach (var codon in AddInTree.BuildCodons("/Workspace/Autostart", null).Where(c => c.Id != "GlobalAutostart"))
            {
                ((ICommand)codon.BuildItem(null)).Run();
            }
            WorkbenchSingleton.InitializeWorkbench(new Workbench());
            return new object();
        }

        public void Dispose()
        {
            ProjectService.CloseSolution();
            try
            {
                Directory.Delete(root, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void OpeningTheSolutionGeneratesTheRepositoryCode()
        {
            Assert.NotNull(addIn);
            var repositoryFile = CreateSolution(
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
                "<repository id=\"c7d2e3f4-0000-4000-8000-000000000001\" name=\"CalcRepository\">\n" +
                "  <codegen classname=\"CalcRepository\" namespace=\"CalcTests\" />\n" +
                "  <rootfolder id=\"c7d2e3f4-0000-4000-8000-000000000002\" name=\"Root\" />\n" +
                "</repository>\n");
            var codeFile = Path.ChangeExtension(repositoryFile, ".cs");

            // the generator's workers run on their own threads
            for (int i = 0; i < 600 && !File.Exists(codeFile); i++)
                Thread.Sleep(100);

            Assert.True(File.Exists(codeFile), string.Join("; ", TaskService.Tasks.Select(t => t.Description)));
            Assert.Contains("CalcRepository", File.ReadAllText(codeFile));
        }

        private string CreateSolution(string repository)
        {
            Directory.CreateDirectory(Path.Combine(root, "CalcTests"));
            var solutionFile = Path.Combine(root, "CalcTests.sln");
            File.WriteAllText(solutionFile, "Microsoft Visual Studio Solution File, Format Version 12.00\r\n" +
                "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"CalcTests\", \"CalcTests\\CalcTests.csproj\", \"{5B1A0C62-0000-4000-8000-000000000011}\"\r\nEndProject\r\n");
            File.WriteAllText(Path.Combine(root, "CalcTests", "CalcTests.csproj"),
                "<Project ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n" +
                "  <PropertyGroup>\n    <RootNamespace>CalcTests</RootNamespace>\n    <AssemblyName>CalcTests</AssemblyName>\n  </PropertyGroup>\n" +
                "  <ItemGroup>\n    <None Include=\"CalcRepository.rxrep\">\n      <id>5b1a0c62-0000-4000-8000-000000000013</id>\n    </None>\n  </ItemGroup>\n" +
                "</Project>\n");
            var repositoryFile = Path.Combine(root, "CalcTests", "CalcRepository.rxrep");
            File.WriteAllText(repositoryFile, repository);
            ProjectService.LoadSolution(solutionFile);
            return repositoryFile;
        }
    }
}
