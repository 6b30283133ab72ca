/*
 * Drives the test-suite editor the way its host window does. It loads a suite, renames a test case
 * and saves it, then checks that a file that is not a suite is refused while the open suite stays
 * loaded. It also double-clicks a module-group tree cell and checks that no binding dialog opens.
 * Each test writes its XML into a per-test temporary folder, which the constructor creates and
 * Dispose deletes. The constructor also runs the core, controls and plug-in setup the editor
 * needs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Xunit;

// The editor and the other windows of these tests share Mono's one X11 connection: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ranorex.Controls.Tests
{
    using Form = System.Windows.Forms.Form;
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

    /// <summary>
    /// The test-suite editor as the test-suite runner's window creates it: it opens a suite file, shows its test
    /// cases in its tree and saves a change back to the file.
    /// </summary>
    public class TestSuiteEditorTests : IDisposable
    {
        /// <summary>
        /// A root test case "Shop" contains "Login", so renaming Login shows up as a changed name
        /// attribute in the saved file.
        /// </summary>
        const string Suite = @"<?xml version=""1.0"" encoding=""utf-8""?>
<testsuitedoc rxversion=""9.0"">
	<testsuiteentryhierarchy>
		<flatlistofchildren>
			<testsuite id=""c6a1f6a0-0000-4000-8000-000000000001"" name=""Shop"" />
			<testcase id=""c6a1f6a0-0000-4000-8000-000000000002"" name=""Shop"" />
			<testcase id=""c6a1f6a0-0000-4000-8000-000000000003"" name=""Login"" />
		</flatlistofchildren>
		<childhierarchy>
			<testsuite id=""c6a1f6a0-0000-4000-8000-000000000001"">
				<testcase id=""c6a1f6a0-0000-4000-8000-000000000002"">
					<testcase id=""c6a1f6a0-0000-4000-8000-000000000003"" />
				</testcase>
			</testsuite>
		</childhierarchy>
	</testsuiteentryhierarchy>
	<testconfigurations default=""Default"">
		<testconfiguration name=""Default"" />
	</testconfigurations>
</testsuitedoc>";

        // A module group file with a folder in a root-level folder and no group above them.
        const string Groups = @"<?xml version=""1.0"" encoding=""utf-8""?>
<modulegroupdoc rxversion=""9.0"">
	<testsuiteentryhierarchy>
		<flatlistofchildren>
			<modulegroups id=""c6a1f6a0-0000-4000-8000-000000000011"" name=""Groups"" />
			<simplefolder id=""c6a1f6a0-0000-4000-8000-000000000012"" name=""Outer"" />
			<simplefolder id=""c6a1f6a0-0000-4000-8000-000000000013"" name=""Inner"" />
		</flatlistofchildren>
		<childhierarchy>
			<modulegroups id=""c6a1f6a0-0000-4000-8000-000000000011"">
				<simplefolder id=""c6a1f6a0-0000-4000-8000-000000000012"">
					<simplefolder id=""c6a1f6a0-0000-4000-8000-000000000013"" />
				</simplefolder>
			</modulegroups>
		</childhierarchy>
	</testsuiteentryhierarchy>
</modulegroupdoc>";

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "rxtst-" + Guid.NewGuid().ToString("N"));

        public TestSuiteEditorTests()
        {
            Directory.CreateDirectory(folder);
            Bootstrapper.SetupCore().SetupControls();
            // The editor loads the default plug-ins first; here that stops at the licence refusal, once per
            // process, and the editor's own job begins behind it.
            try
            {
                PluginManager.Instance.LoadDefaultPlugins();
            }
            catch (RanorexCoreException)
            {
            }
        }

        public void Dispose()
        {
            // The delete is recursive, so the files each test wrote are removed with the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void OpensASuiteShowsItsTestCasesAndSavesARename()
        {
            var file = Path.Combine(folder, "Shop.rxtst");
            File.WriteAllText(file, Suite);
            using (var editor = new TestSuiteEditor())
            {
                Assert.True(editor.LoadTestSuiteFromFile(file, false));

                // Every tree node is mapped back to its suite entry and only the test-case nodes
                // are kept. The root test case and exactly one "Login" must be among them.
                var shown = editor.TvTestSuite.AllNodes.Select(n => n.ToTestSuiteEntry()).OfType<TestCaseNode>().ToList();
                Assert.Contains(shown, t => t.IsRootTestCase);
                var login = Assert.Single(shown, t => t.Name == "Login");

                // Only the entry object is renamed. The saved file below shows that the save
                // writes from this model.
                login.Name = "Logon";
                string savedName = null;
                // TestSuiteSaved reports the path written. With these arguments that path must be
                // the file that was loaded.
                editor.TestSuiteSaved += (sender, e) => savedName = e.FileName;
                Assert.NotNull(editor.SaveTestSuiteFile(false, null, false));
                Assert.Equal(file, savedName);
            }

            var saved = File.ReadAllText(file);
            Assert.Contains("name=\"Logon\"", saved);
            // The old name must be gone as well, so Login was renamed and not copied.
            Assert.DoesNotContain("name=\"Login\"", saved);
        }

        [Fact]
        public void FileThatIsNoSuiteIsRefusedAndTheOpenSuiteStays()
        {
            var file = Path.Combine(folder, "Shop.rxtst");
            File.WriteAllText(file, Suite);
            var broken = Path.Combine(folder, "Broken.rxtst");
            // The content is valid XML but its root is not a testsuitedoc.
            File.WriteAllText(broken, "<repository />");
            using (var editor = new TestSuiteEditor())
            {
                // The return value is not checked here; this first load only gives the editor a
                // suite to keep.
                editor.LoadTestSuiteFromFile(file, false);

                // Any exception type passes. The check that matters is that the failed load leaves
                // the suite loaded first, verified by its name.
                Assert.ThrowsAny<Exception>(() => editor.LoadTestSuiteFromFile(broken, false));
                Assert.Equal("Shop", editor.TestSuite.Name);
            }
        }

        [Fact]
        public void DoubleClickOnTheBindingOfAFolderWithNoGroupAboveOpensNothing()
        {
            var file = Path.Combine(folder, "Groups.rxtmg");
            File.WriteAllText(file, Groups);
            using (var form = new Form { Width = 800, Height = 400 })
            using (var editor = new ModuleGroupsEditor { Dock = DockStyle.Fill })
            {
                form.Controls.Add(editor);
                // The editor is docked in a shown form and the tree is expanded, so nodes have
                // real bounds for hit testing.
                form.Show();
                editor.LoadFromFile(file, null);
                var tree = editor.TvModuleGroups;
                tree.ExpandAll();
                Application.DoEvents();

                // a point on the inner folder's data binding column
                var point = Enumerable.Range(0, tree.Height / 4).SelectMany(y => Enumerable.Range(0, tree.Width / 4),
                        (y, x) => new System.Drawing.Point(x * 4, y * 4))
                    .First(p =>
                    {
                        // The scan walks a 4-pixel grid, for example 100 columns for a tree 400
                        // pixels wide. It takes the first point whose hit is node control 2 on the
                        // node named Inner. First throws if no such point exists.
                        var info = tree.GetNodeControlInfoAt(p);
                        return info.Control == tree.NodeControls[2] && info.Node.ToTestSuiteEntry().Name == "Inner";
                    });
                // OnMouseDoubleClick is protected, so a left double click at the found point is
                // invoked by reflection.
                typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 2, point.X, point.Y, 0) });

                // No ModuleGroupBindingDialog may be open, because Inner has no module group above
                // it.
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is ModuleGroupBindingDialog);
            }
        }
    }
}
