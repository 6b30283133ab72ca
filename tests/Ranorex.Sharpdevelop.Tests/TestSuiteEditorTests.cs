using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Xunit;

namespace Ranorex.Sharpdevelop.Tests
{
    /// <summary>
    /// A test suite of the open solution opened as the IDE opens a file: the add-in's display binding makes its view
    /// content, which loads the file into the test-suite editor, and saves the editor's change back through the file.
    /// The editor loads the element engine's plug-ins first, which stops at the licence refusal (in force) once per
    /// process; the add-in's start then sets up the core's and the controls' services. The test begins behind both.
    /// </summary>
    public class TestSuiteEditorTests : SolutionTest
    {
        public TestSuiteEditorTests()
        {
            Assert.NotNull(AddInHost.Loaded);
            try
            {
                PluginManager.Instance.LoadDefaultPlugins();
            }
            catch (RanorexCoreException)
            {
            }
            Bootstrapper.SetupCore().SetupControls();
        }

        [Fact]
        public void OpensTheSuiteInItsViewContentAndSavesARename()
        {
            var file = AddInHost.OpenSolution(root, "CalcTests.rxtst",
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<testsuitedoc rxversion=\"9.0\">\n  <testsuiteentryhierarchy>\n" +
                "    <flatlistofchildren>\n      <testsuite id=\"c8a1f6a0-0000-4000-8000-000000000001\" name=\"CalcTests\" />\n" +
                "      <testcase id=\"c8a1f6a0-0000-4000-8000-000000000002\" name=\"CalcTests\" />\n" +
                "      <testcase id=\"c8a1f6a0-0000-4000-8000-000000000003\" name=\"Add\" />\n    </flatlistofchildren>\n" +
                "    <childhierarchy>\n      <testsuite id=\"c8a1f6a0-0000-4000-8000-000000000001\">\n" +
                "        <testcase id=\"c8a1f6a0-0000-4000-8000-000000000002\">\n" +
                "          <testcase id=\"c8a1f6a0-0000-4000-8000-000000000003\" />\n        </testcase>\n" +
                "      </testsuite>\n    </childhierarchy>\n" +
                "  </testsuiteentryhierarchy>\n  <testconfigurations default=\"Default\">\n    <testconfiguration name=\"Default\" />\n" +
                "  </testconfigurations>\n</testsuitedoc>\n");

            // Shown in the workbench, the view sets its tab icon, a WPF bitmap: under Mono (no PresentationCore) that stops
            var shown = Record.Exception(() => FileService.OpenFile(file));
            Assert.True(shown == null || shown is FileNotFoundException && shown.Message.Contains("PresentationCore"), shown?.ToString());
            var view = FileService.GetOpenFile(file);
            Assert.NotNull(view);

            var tree = (TreeViewAdv)((Control)view.Control).Controls.Find("tvTestSuite", true).Single();
            var add = Assert.Single(tree.AllNodes.Select(n => ((TestSuiteNode)n.Tag).Tag).OfType<TestCaseNode>(), t => t.Name == "Add");

            add.Name = "Subtract";
            view.PrimaryFile.MakeDirty();
            view.PrimaryFile.SaveToDisk();
            view.WorkbenchWindow.CloseWindow(true);

            var saved = File.ReadAllText(file);
            Assert.Contains("name=\"Subtract\"", saved);
            Assert.DoesNotContain("name=\"Add\"", saved);
        }
    }
}
