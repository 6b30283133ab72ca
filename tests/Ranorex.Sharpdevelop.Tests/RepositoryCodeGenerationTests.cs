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
    /// solution runs the code generation of its repository. A repository with only its root folder needs no element
    /// engine (whose licence check refuses here and stays in force): its code file is written.
    /// </summary>
    public class RepositoryCodeGenerationTests : SolutionTest
    {
        [Fact]
        public void OpeningTheSolutionGeneratesTheRepositoryCode()
        {
            Assert.NotNull(AddInHost.Loaded);
            var repositoryFile = AddInHost.OpenSolution(root, "CalcRepository.rxrep",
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
    }
}
