/*
 * Opens two of the test-suite editor's dialogs on a suite written to a temporary folder, checks
 * their layout and checks that OK hands their edits to the suite. It also checks that the
 * library's forms and user controls find the embedded resources their layout reads. Each dialog
 * test writes the suite XML, loads it into a TestSuiteEditor and shows the dialog. It then pumps
 * messages with Application.DoEvents so layout and handlers run, and acts on controls it finds by
 * name. The constructor and Dispose give each test a folder of its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Data;
using Xunit;

namespace Ranorex.Controls.Tests
{
    using Button = System.Windows.Forms.Button;

    /// <summary>
    /// The dialogs the test-suite editor opens from its menus, on a suite the test makes: they lay out from their
    /// resources and OK hands their changes to the suite as the editor does.
    /// </summary>
    public class TestSuiteEditorDialogTests : IDisposable
    {
        /// <summary>
        /// Holds one test suite, a root test case "Shop" and a child test case "Login". The entries
        /// are listed flat by id and then nested by id. Its one test configuration, "Default", is
        /// what the run-configuration dialog must list at start.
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

        // Forms and user controls of the library whose InitializeComponent reads a ComponentResourceManager, with
        // whether they have a constructor without arguments. The test-case dialog's type does not load under Mono
        // (its conditions tab is a WPF element host); loading it would mark the editor's type unloadable for the
        // rest of the process, so only its manifest name is checked here.
        static readonly (string Type, bool Creatable)[] Forms =
        {
            ("TestCasePropertyDialog", false), ("ManageDataSourcesDialog", false), ("ModuleGroupBindingDialog", false),
            ("EffectiveDataSetDialog", false), ("TestSuiteRunConfigForm", false), ("AddVariableForm", false),
            ("ModuleGroupsEditor", true), ("ModuleGroupsTreeView", true), ("RanorexDataGrid", true),
            ("DataBindingView", true), ("Utils.SpinningWheelControl", true), ("FileConnectorConfig", true),
            ("CsvConnectorConfig", true), ("ExcelConnectorConfig", true), ("ExpandableContainer", true),
            ("DataProviderSelector", true), ("CopyToClipboardDialog", true), ("Utils.WarnArgumentTypeChangeDialog", true),
            ("ConfigurationDialog", true), ("AdvancedRxPathEditor", true), ("AdvancedRxPathEditorTree", true),
            ("ElementImageNavigator", true), ("ElementPropertyGrid", true), ("ImageNavigator", true),
            ("ImageNavigatorHelp", true), ("ImageSelectionEditorForm", true), ("KeySequenceAssistant", true),
            ("KeyStrokeAssistant", true), ("TextBoxExt", true), ("LabelExt", true), ("WeightRuleEditor", true),
            ("WeightRuleEditorForm", false), ("WeightRuleConditionEditor", false), ("RecorderValidationForm", false),
            ("RxPathCompletionForm", true), ("RxPathEditor", true), ("XmlLogViewer", true),
            ("ResumeRecordingSelectDeviceDialog", true), ("RemoteRecordingSplashScreenDialog", false),
            ("StandalonePluginControlHost", false), ("WizardForm", true), ("WizardPageControl", true),
            ("SelectionPage", false), ("ChromeConfigPage", false), ("ChromeResultPage", false),
            ("ChromiumConfigPage", false), ("ChromiumResultPage", false), ("EdgeChromiumConfigPage", false),
            ("EdgeChromiumResultPage", false), ("FirefoxConfigPage", false), ("AndroidWifiDeploymentPage", false),
            ("Instrumentation.AndroidAdvancedOptionsControl", true), ("Instrumentation.AndroidAdvancedOptionsDialog", false),
            ("Instrumentation.IosActionPage", false), ("Instrumentation.IosConfigPage", false),
            ("Instrumentation.IosInstrumentationControl", true), ("Instrumentation.IosInstrumentationDialog", false),
            ("Instrumentation.IosResultPage", false), ("Instrumentation.MobileSelectionPage", false),
            ("Instrumentation.SelectIosDevice", true), ("Components.Controls.ImageCheckBoxControl", true),
            ("Views.NewRecording.Pages.ChooseApplication", true), ("Views.NewRecording.Pages.ChooseTechnology", true),
            ("ElementOverview", true),
        };

        /// <summary>
        /// xUnit creates a new instance for each test, so this GUID-named path gives every test a
        /// fresh folder, which Dispose removes.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "rxtst-" + Guid.NewGuid().ToString("N"));

        public TestSuiteEditorDialogTests()
        {
            Directory.CreateDirectory(folder);
            // Core and controls are set up before any editor or dialog is created.
            Bootstrapper.SetupCore().SetupControls();
            try
            {
                // Plug-ins are loaded first, as the editor does. A RanorexCoreException from the
                // load is ignored so that setup continues to the dialogs.
                PluginManager.Instance.LoadDefaultPlugins();
            }
            catch (RanorexCoreException)
            {
            }
        }

        public void Dispose()
        {
            // The delete is recursive, so the suite and CSV files the tests wrote go with the
            // folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Searches the whole control tree below parent by name. Single throws if no control or
        /// more than one has the name, and the cast throws if the found control is not a T. A
        /// renamed or retyped designer control therefore fails the test here.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        [Fact]
        public void DataSourcesDialogAddsACsvSourceAndOkGivesItToTheSuite()
        {
            var file = Path.Combine(folder, "Shop.rxtst");
            File.WriteAllText(file, Suite);
            var csv = Path.Combine(folder, "users.csv");
            File.WriteAllText(csv, "Name,Password\nalice,secret\n");
            using (var editor = new TestSuiteEditor())
            {
                Assert.True(editor.LoadTestSuiteFromFile(file, false));

                // as the editor's "Manage data sources" button opens it (studio mode, as in the IDE)
                using (var dialog = new ManageDataSourcesDialog(DataCacheService.GetDataConnectorConfigs(editor.TestSuite, false), editor, -1, true))
                {
                    // Show rather than ShowDialog keeps the test running. DoEvents then lets the
                    // dialog lay out from its resources before any bounds are read.
                    dialog.Show();
                    Application.DoEvents();

                    var ok = Find<Button>(dialog, "buttonOk");
                    Assert.Equal("OK", ok.Text);
                    // OK must lie inside the client area and below the configuration group box, so
                    // a layout that clips or overlaps these controls fails.
                    Assert.True(dialog.ClientRectangle.Contains(ok.Bounds));
                    Assert.True(Find<Control>(dialog, "groupBoxDataSourceConfig").Bottom < ok.Top);

                    var newButton = Find<SplitButton>(dialog, "buttonNew");
                    newButton.PerformClick();
                    // The menu of new connectors is a private field of the dialog and is not a
                    // child control, so it is read by reflection.
                    var menu = (ContextMenuStrip)typeof(ManageDataSourcesDialog)
                        .GetField("contextMenuStripNew", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                    // a click on the item raises the menu's ItemClicked (Mono's PerformClick raises only the item's Click)
                    var csvItem = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "CSV connector...");
                    // Raising OnItemClicked on the menu runs the dialog's ItemClicked handling for
                    // the CSV item. As the next lines expect, this puts a CsvConnectorConfig into
                    // panelDataSourceConfig.
                    typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(csvItem) });
                    // Closing the menu and pumping messages lets the panel lay out the new
                    // configuration control before its text box is measured.
                    menu.Close();
                    Application.DoEvents();

                    // There must be exactly one CSV configuration control in the panel after the
                    // single menu click.
                    var config = Find<Panel>(dialog, "panelDataSourceConfig").Controls.OfType<CsvConnectorConfig>().Single();
                    var fileName = Find<TextBox>(config, "textBoxFileName");
                    Assert.True(fileName.Visible);
                    Assert.True(config.ClientRectangle.Contains(fileName.Bounds));
                    fileName.Text = csv;

                    ok.PerformClick();
                    Application.DoEvents();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                    // Because a connector was added, the dialog must report modified data along
                    // with the OK result.
                    Assert.True(dialog.HasModifiedData);

                    // The dialog only holds the changed list. Copying that list into the suite is
                    // the caller's step, done here as the editor does after OK.
                    TestSuiteUtil.SetDataConnectors(dialog.DataConnectorConfigList, editor.TestSuite);
                }

                // The suite must now have exactly one connector cache, and it must be a CSV
                // connector pointing at the file written above.
                var added = Assert.Single(editor.TestSuite.DataConnectorManager.DataConnectorCaches);
                Assert.Equal(csv, Assert.IsType<CsvDataConnector>(added.Connector).FileName);
                Assert.NotNull(editor.SaveTestSuiteFile(false, null, false));
            }
            // The file is read after the editor is disposed. It must name the CSV file, which
            // shows that the connector reached the saved file and not only the suite in memory.
            Assert.Contains("users.csv", File.ReadAllText(file));
        }

        [Fact]
        public void RunConfigurationDialogAddsANamedRunConfigurationThatOkGivesTheSuite()
        {
            var file = Path.Combine(folder, "Shop.rxtst");
            File.WriteAllText(file, Suite);
            using (var editor = new TestSuiteEditor())
            {
                Assert.True(editor.LoadTestSuiteFromFile(file, false));

                // as the editor's run combo box opens it from its last item
                using (var dialog = new TestSuiteRunConfigForm(editor.TestSuite, 0))
                {
                    dialog.Show();
                    Application.DoEvents();
                    var list = Find<ListBox>(dialog, "listBox");
                    // At start the list holds only the suite's one configuration, "Default".
                    Assert.Equal(new[] { "Default" }, list.Items.Cast<string>());
                    Assert.True(Find<Control>(dialog, "buttonCancel").Top > list.Bottom);

                    var toolStrip = Find<ToolStrip>(dialog, "toolStrip1");
                    // Add opens an in-place name edit in textBoxLabelEdit, which must be visible
                    // to take the new name.
                    toolStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Add").PerformClick();
                    var nameEdit = Find<TextBox>(dialog, "textBoxLabelEdit");
                    Assert.True(nameEdit.Visible);
                    nameEdit.Text = "Smoke";

                    var ok = Find<Button>(dialog, "buttonOk");
                    ok.PerformClick(); // ends the name edit
                    // The first click is taken up by ending the name edit, so a second click is
                    // needed to close the dialog with OK.
                    ok.PerformClick();
                    Application.DoEvents();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }

                // No copy step follows this dialog, unlike the data-source dialog, so the suite's
                // run configurations must already hold the new name. The names are sorted so that
                // storage order does not matter.
                Assert.Equal(new[] { "Default", "Smoke" },
                    editor.TestSuite.rcm.RunConfigurations.Cast<Ranorex.Core.Testing.TestSuiteRunConfig>().Select(c => c.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void EveryFormFindsTheResourcesItsLayoutReads()
        {
            // ConfigurationDialog is used here only to reach the controls assembly.
            var assembly = typeof(ConfigurationDialog).Assembly;
            var names = assembly.GetManifestResourceNames();
            // Every listed type must have an embedded "<full name>.resources" entry. A creatable
            // type is also built and disposed, so that its InitializeComponent reads those
            // resources.
            foreach (var (typeName, creatable) in Forms)
            {
                var fullName = "Ranorex.Controls." + typeName;
                Assert.Contains(fullName + ".resources", names);
                // Types marked false in the table are only checked by manifest name and are never
                // loaded or constructed.
                if (!creatable)
                    continue;

                // throwOnError is true, so a listed name with no matching type fails the test
                // instead of returning null.
                var type = assembly.GetType(fullName, true);
                try
                {
                    // The true argument lets Activator use a non-public parameterless constructor
                    // as well. The using block disposes the control at once.
                    using ((Control)Activator.CreateInstance(type, true))
                    {
                    }
                }
                catch (Exception ex)
                {
                    // other refusals (the licence, Mono's own controls) are not this test's concern
                    for (var e = ex; e != null; e = e.InnerException)
                        Assert.False(e is MissingManifestResourceException, typeName + ": " + e.Message);
                }
            }
        }
    }
}
