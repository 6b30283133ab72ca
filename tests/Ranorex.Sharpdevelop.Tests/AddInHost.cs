using System;
using System.IO;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Xunit;

// The add-in, its workbench, the open solution and Mono's one X11 connection are one per process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ranorex.Sharpdevelop.Tests
{
    /// <summary>
    /// The add-in loaded once per process as the IDE host loads it (its .addin manifest, the autostart commands, the
    /// workbench), and a solution with one test project holding one file.
    /// </summary>
    /// <summary>A test with its own folder for a solution: the solution is closed and the folder removed after it.</summary>
    public abstract class SolutionTest : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "addin-" + Guid.NewGuid().ToString("N"));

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
    }

    internal static class AddInHost
    {
        internal static readonly object Loaded = LoadAddIn();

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

        /// <summary>Writes the solution with the project CalcTests holding the file, opens it and gives the file's path.</summary>
        internal static string OpenSolution(string root, string fileName, string content)
        {
            Directory.CreateDirectory(Path.Combine(root, "CalcTests"));
            var solutionFile = Path.Combine(root, "CalcTests.sln");
            File.WriteAllText(solutionFile, "Microsoft Visual Studio Solution File, Format Version 12.00\r\n" +
                "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"CalcTests\", \"CalcTests\\CalcTests.csproj\", \"{5B1A0C62-0000-4000-8000-000000000011}\"\r\nEndProject\r\n");
            File.WriteAllText(Path.Combine(root, "CalcTests", "CalcTests.csproj"),
                "<Project ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n" +
                "  <PropertyGroup>\n    <RootNamespace>CalcTests</RootNamespace>\n    <AssemblyName>CalcTests</AssemblyName>\n  </PropertyGroup>\n" +
                "  <ItemGroup>\n    <None Include=\"" + fileName + "\">\n      <id>5b1a0c62-0000-4000-8000-000000000013</id>\n    </None>\n  </ItemGroup>\n" +
                "</Project>\n");
            var file = Path.Combine(root, "CalcTests", fileName);
            File.WriteAllText(file, content);
            ProjectService.LoadSolution(solutionFile);
            return file;
        }
    }
}
