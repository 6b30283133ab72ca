/*
 * Hosts a test suite tree editor inside a Windows Forms user control and connects the editor's
 * tree events, play button and menu items to IDE actions. The handlers open related views, run the
 * whole suite, one test case, one module or everything up to an entry by passing command-line
 * arguments to ProjectUtil.ExecuteProject. They also create or insert recording, code and group
 * modules, and mirror the tree selection into the test module browser. Whenever a module from
 * another project is added, the suite's project gets a project reference to that project, and
 * duplicates are skipped. Dispose ends with Cleanup, which unhooks handlers from the editor,
 * disposes it and sets the field to null.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using Ranorex.Sharpdevelop;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using Aga.Controls.Tree;
using Ranorex.Controls;
using Ranorex.Core.Testing;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.Core;
using Ranorex.Common.Extensions;
using Ranorex.Libs.Linq;
using static Ranorex.Core.RxTelemetry;
using Ranorex.Core;
using TestSuiteUtil = Ranorex.Controls.TestSuiteUtil;

namespace Ranorex.Addins
{
    /// <summary>
    /// Editor view whose only child control is testSuiteEditor. Everything it acts on, including
    /// the edited TestSuite and its file name, is reached through that control.
    /// </summary>
    public class RxTestSuite : UserControl
    {
        /// <summary>
        /// Used only to log exceptions thrown while the deferred selection handler runs.
        /// </summary>
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds the test case property dialog from its opening event until its FormClosed event.
        /// It is null when no dialog is being tracked.
        /// </summary>
        private TestCasePropertyDialog testCaseDialog;

        /// <summary>
        /// Created by InitializeComponent and set to null by Cleanup. Code that may run after
        /// disposal must therefore tolerate null, as the TestSuite property and OnSelectionChanged
        /// do.
        /// </summary>
        private Ranorex.Controls.TestSuiteEditor testSuiteEditor;

        /// <summary>
        /// InitializeComponent must run first, because every subscription below dereferences
        /// testSuiteEditor and InitializeComponent creates it.
        /// </summary>
        public RxTestSuite()
        {
            // The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();

            // Tree events: a double-click opens or resolves a module, a selection change is
            // mirrored into the module browser, a drag-over turns dragged project files into
            // module data, an undo/redo refreshes variables and names, and inserted nodes get
            // names and project references.
            this.testSuiteEditor.TvTestSuite.NodeMouseDoubleClick += TvTestSuite_NodeMouseDoubleClick;
            this.testSuiteEditor.TvTestSuite.SelectionChanged += TvTestSuite_SelectionChanged;
            this.testSuiteEditor.TvTestSuite.DragOver += TvTestSuite_DragOver;
            this.testSuiteEditor.TvTestSuite.UndoRedoChanged += TvTestSuite_UndoRedoChanged;
            this.testSuiteEditor.TvTestSuite.NodesInserted += TvTestSuite_NodesInserted;
            this.testSuiteEditor.ImageButtonPlay.MouseClick += ImageButtonPlay_MouseClick;

            // These New-menu items and the context menu items below take their insertion point
            // from the sender's InsertionInfo and return early when it is not enabled.
            this.testSuiteEditor.NewMenuItemAddCodeModule.Click += NewMenuItemAddCodeModule_Click;
            this.testSuiteEditor.NewMenuItemAddExistingModule.Click += NewMenuItemAddExistingModule_Click;
            this.testSuiteEditor.NewMenuItemAddRecordModule.Click += NewMenuItemAddRecordModule_Click;
            this.testSuiteEditor.NewMenuItemAddGroup.Click += NewMenuItemAddGroup_Click;

            this.testSuiteEditor.ContextMenuItemNewCode.Click += ContextMenuItemNewCode_Click;
            this.testSuiteEditor.ContextMenuItemNewRecord.Click += ContextMenuItemNewRecord_Click;
            this.testSuiteEditor.ContextMenuItemNewGroup.Click += ContextMenuItemNewGroup_Click;
            this.testSuiteEditor.ContextMenuItemGroupModules.Click += ContextMenuItemGroupModules_Click;
            this.testSuiteEditor.ContextMenuItemPlay.Click += ContextMenuItemPlay_Click;
            this.testSuiteEditor.ContextMenuItemPlayUntil.Click += ContextMenuItemPlayUntil_Click;
            this.testSuiteEditor.ContextMenuItemOpen.Click += ContextMenuItemOpen_Click;
            this.testSuiteEditor.ContextMenuItemFindReferences.Click += ContextMenuItemFindReferences_Click;
            this.testSuiteEditor.ContextMenuExistingModule.Click += ContextMenuExistingModule_Click;

            // The dialog is captured when it opens so that its FormClosed handler can be removed
            // again later.
            this.testSuiteEditor.TestCaseDialogOpening += new EventHandler<Ranorex.Controls.TestCaseDialogOpeningEventArgs>(testSuiteEditor_TestCaseDialogOpening);
        }
        internal TestSuiteEditor TestSuiteEditor
        {
            get { return this.testSuiteEditor; }
        }

        /// <summary>
        /// Returns null rather than throwing once Cleanup has cleared the editor field.
        /// </summary>
        internal TestSuite TestSuite
        {
            get
            {
                return (testSuiteEditor != null) ? testSuiteEditor.TestSuite : null;
            }
        }

        /// <summary>
        /// The owner is cast directly to TestSuite, so the cast throws for any other owner type.
        /// Module variables are refreshed before module names are recomputed.
        /// </summary>
        private static void TvTestSuite_UndoRedoChanged(object sender, TestingOwnerEventArgs e)
        {
            RxTestingUtil.RefreshAvailableModuleVariables((TestSuite)e.Owner);
            RxTestingUtil.UpdateTestModuleNames(e.Owner);
        }

        /// <summary>
        /// A double-click already handled elsewhere is ignored. Otherwise the related view is
        /// opened. If no view opens and the node is a module leaf, the module is treated as
        /// missing: a task is added for it and the matching remove-module task is adjusted and then
        /// jumped to.
        /// </summary>
        private static void TvTestSuite_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (!RxTestingUtil.OpenRelatedView(e.Node))
            {
                TestModuleLeaf moduleLeaf = TestSuiteUtil.ToTestSuiteEntry(e.Node) as TestModuleLeaf;
                if (moduleLeaf != null)
                {
                    //add module if it is missing
                    var tasks = new List<TestModuleLeaf> { moduleLeaf };
                    // AddTestModuleTasks receives a one-element list, so only the double-clicked
                    // module is considered.
                    RxTestSuiteAutostartCommand.AddTestModuleTasks(tasks);

                    //change remove module tasks
                    var removeModuleTask = RemoveModulesTask.GetRemoveModulesTask<RxTestSuiteModuleRemoveTask>(moduleLeaf.ModuleGuid);
                    // A null result means there is no task for this module GUID, and the
                    // double-click has no further effect.
                    if (removeModuleTask != null)
                    {
                        // The resolve text is cleared and Tag is set to the description followed
                        // by a blank line, before JumpToPosition is called on that task.
                        removeModuleTask.ClickResolveText = string.Empty;
                        removeModuleTask.Tag = removeModuleTask.Description + "\n\n";
                        removeModuleTask.JumpToPosition();
                    }
                }
            }
        }

        /// <summary>
        /// The ${res:...} references are resource keys. StringParser.Parse resolves them to
        /// localized text before the message box appears. AddNewGroupedModules shows this message
        /// when the selected modules do not all come from one known project.
        /// </summary>
        private static void ShowGroupErrorMessage()
        {
            var newText = "${res:Ranorex.Sharpdevelop.RxTestSuite.GroupSelectedModulesText}";
            var caption = "${res:Ranorex.Sharpdevelop.RxTestSuite.GroupSelectedModulesHeader}";

            var parsedText = StringParser.Parse(newText);
            var parsedCaption = StringParser.Parse(caption);

            MessageService.ShowMessage(parsedText, parsedCaption);
        }

        /// <summary>
        /// For every group variable bound to exactly one module variable, if that module's file is
        /// a recording, the recording's current value of that variable becomes the group variable's
        /// default. Variables with zero or several bindings, modules not found in the group, and
        /// non-recording files keep their default unchanged.
        /// </summary>
        private static void SetDefaultValueFromRecording(ModuleGroupNode moduleGroupNode)
        {
            // Caches one record table per recording file name, keyed case-insensitively. Several
            // variables bound to the same recording therefore open its table only once.
            var moduleVarItemPairs = new Dictionary<Ranorex.Core.CaseInsensitiveString, Ranorex.Core.Recorder.RecordTable>();

            foreach (var pair in moduleGroupNode.ModuleGroupVariableBindings)
            {
                if (pair.Value.Count is 1)
                {
                    var moduleVarItem = pair.Value[0];
                    var nodeById = moduleGroupNode.GetModule(moduleVarItem.ModuleId);
                    if (nodeById is not null)
                    {
                        var fileName = RxTestingUtil.GetFileNameByModuleGuid(nodeById.ModuleGuid);
                        // The extension is compared with a leading dot added and case ignored, so
                        // a file whose extension differs only in letter case still counts as a
                        // recording.
                        if (fileName is not null && Path.GetExtension(fileName).Equals("." + Ranorex.Libs.Domain.FileExtensions.RecordingExtension, StringComparison.OrdinalIgnoreCase))
                        {
                            if (!moduleVarItemPairs.ContainsKey(fileName))
                            {
                                moduleVarItemPairs[fileName] = RecorderUtil.GetOrOpenRecordTable(fileName);
                            }

                            // The value is looked up in the recording's variable store by the
                            // module variable's name, not by the group variable's name.
                            var defaultVariableValue = moduleVarItemPairs[fileName].VariableStore.GetValue(moduleVarItem.Name);

                            pair.Key.DefaultValue = defaultVariableValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The reference item is built first and added only if an equal reference is not already in
        /// the project, so adding several modules from one project creates just one reference.
        /// </summary>
        private static void AddProjectReference(IProject testSuiteProject, IProject referenceToProject)
        {
            var projectItem = ProjectUtil.CreateReferenceItem(testSuiteProject, referenceToProject);

            if (!ProjectUtil.IsReferenceInProject(testSuiteProject, projectItem))
            {
                ProjectUtil.AddItemToProject(testSuiteProject, projectItem);
            }
        }

        /// <summary>
        /// Runs from Dispose after base.Dispose. The null check makes a second call do nothing.
        /// Handlers are removed before the editor is disposed, so the disposed editor no longer
        /// calls back into this control.
        /// </summary>
        private void Cleanup()
        {
            if (testSuiteEditor != null)
            {
                this.testSuiteEditor.TvTestSuite.NodeMouseDoubleClick -= TvTestSuite_NodeMouseDoubleClick;
                this.testSuiteEditor.TvTestSuite.SelectionChanged -= TvTestSuite_SelectionChanged;
                this.testSuiteEditor.TvTestSuite.DragOver -= TvTestSuite_DragOver;
                this.testSuiteEditor.TvTestSuite.NodesInserted -= TvTestSuite_NodesInserted;
                this.testSuiteEditor.ImageButtonPlay.MouseClick -= ImageButtonPlay_MouseClick;

                this.testSuiteEditor.NewMenuItemAddCodeModule.Click -= NewMenuItemAddCodeModule_Click;
                this.testSuiteEditor.NewMenuItemAddExistingModule.Click -= NewMenuItemAddExistingModule_Click;
                this.testSuiteEditor.NewMenuItemAddRecordModule.Click -= NewMenuItemAddRecordModule_Click;

                this.testSuiteEditor.ContextMenuItemNewCode.Click -= ContextMenuItemNewCode_Click;
                this.testSuiteEditor.ContextMenuItemNewRecord.Click -= ContextMenuItemNewRecord_Click;
                this.testSuiteEditor.ContextMenuItemPlay.Click -= ContextMenuItemPlay_Click;
                this.testSuiteEditor.ContextMenuItemPlayUntil.Click -= ContextMenuItemPlayUntil_Click;
                this.testSuiteEditor.ContextMenuItemOpen.Click -= ContextMenuItemOpen_Click;
                this.testSuiteEditor.ContextMenuItemFindReferences.Click -= ContextMenuItemFindReferences_Click;
                this.testSuiteEditor.ContextMenuExistingModule.Click -= ContextMenuExistingModule_Click;

                this.testSuiteEditor.TestCaseDialogOpening -= testSuiteEditor_TestCaseDialogOpening;

                testSuiteEditor.Dispose();
                testSuiteEditor = null;
            }
        }

        /// <summary>
        /// A read-only editor refuses every drop. For a dragged project file node, module node data
        /// is built from the file. That data is added to the same data object under the full name
        /// of its runtime type, alongside the original file node.
        /// </summary>
        private void TvTestSuite_DragOver(object sender, DragEventArgs e)
        {
            if (TestSuiteEditor.IsReadOnly)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            // GetData returns null when the drag carries no FileNode under that format, for
            // example plain text. In that case the drag data is left unchanged.
            var fileNode = (FileNode)e.Data.GetData(typeof(FileNode).FullName);
            if (fileNode != null)
            {
                var articulatedNodes = RxTestingUtil.CreateDropModuleFromFileNode(fileNode, this.testSuiteEditor.TestSuite, this.testSuiteEditor.TreeModel);
                // A null result means no module data could be created from the file, and nothing
                // is added.
                if (articulatedNodes.HasValue)
                {
                    e.Data.SetData(articulatedNodes.Value.GetType().FullName, articulatedNodes.Value);
                }
            }
        }

        /// <summary>
        /// Keeps only inserted tree nodes whose entry is a module leaf; test cases and other
        /// entries are dropped by the two OfType filters. Each kept module then gets its references
        /// and name updated.
        /// </summary>
        private void TvTestSuite_NodesInserted(object sender, NodesInsertedEventArgs e)
        {
            // update module properties, e.g. file paths etc.
            var testModuleLeaves = e
                .Nodes
                .OfType<TestSuiteNode>()
                .Select(a => a.Entry)
                .OfType<TestModuleLeaf>()
                .ToList();
            // The query is materialized into a list first, so the name update and the telemetry
            // filter below both walk the same snapshot.
            testModuleLeaves.ForEach(UpdateModuleName);
            // A telemetry event is recorded for each inserted module whose displayed path, with
            // all spaces removed, equals one fixed helper-module name.
            testModuleLeaves
                .Where(a => a.DisplayedModulePath.Replace(" ", string.Empty) == "RanorexAutomationHelpers")
                .ForAll(x => Client.Track(Ranorex.Core.RxTelemetry.Events.AddTestModule.AutomationHelpersModuleAdded(x.Name)));
        }

        /// <summary>
        /// Every project item whose file is the module's file adds a reference from the suite's
        /// project to that item's project. The displayed module name is then recomputed. If the
        /// file name is null or whitespace, the reference step is skipped but the name is still
        /// updated.
        /// </summary>
        private void UpdateModuleName(Ranorex.Core.Testing.TestModuleLeaf module)
        {
            var moduleFileName = RxTestingUtil.GetModuleLeafFileName(module);
            if (!moduleFileName.IsNullOrWhiteSpace())
            {
                FpiUtil.FindAllFileProjectItems(moduleFileName)
                    .ForEach(fpi => AddReferenceToTestSuiteProject(fpi.Project));
            }

            RxTestingUtil.UpdateTestModuleName(module, this.testSuiteEditor.TestSuite);
        }

        /// <summary>
        /// Ignores a null project and the suite's own project. Otherwise AddProjectReference adds
        /// the reference, and it skips one that already exists.
        /// </summary>
        private void AddReferenceToTestSuiteProject(IProject referenceProject)
        {
            if (referenceProject == null)
            {
                return;
            }

            var testSuiteFileName = this.TestSuiteEditor.TestSuite.FileName;
            var testSuiteProject = ProjectService.OpenSolution.FindProjectContainingFile(testSuiteFileName);

            if (testSuiteProject != null && referenceProject != testSuiteProject)
            {
                AddProjectReference(testSuiteProject, referenceProject);
            }
        }

        /// <summary>
        /// Unlike the New-menu handler below, this context menu entry records no telemetry.
        /// </summary>
        private void ContextMenuExistingModule_Click(object sender, EventArgs e)
        {
            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
            {
                return;
            }

            AddExistingModule(insertionInfo);
        }

        /// <summary>
        /// Telemetry is recorded before the enabled check, so a click on a disabled insertion point
        /// is still counted.
        /// </summary>
        private void NewMenuItemAddExistingModule_Click(object sender, EventArgs e)
        {
            Client.Track(Ranorex.Core.RxTelemetry.Events.AddTestModule.Event(Ranorex.Core.RxTelemetry.Events.AddTestModule.Type.Module, Ranorex.Core.RxTelemetry.Events.AddTestModule.Trigger.MainMenu));

            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
            {
                return;
            }

            AddExistingModule(insertionInfo);
        }

        /// <summary>
        /// Does nothing without an open solution. Modules picked in the browse dialog are handled
        /// in reverse order, and each one is inserted at the same InsertionInfo. If InsertNode
        /// places each node at that same position, the final order therefore matches the dialog's
        /// order.
        /// </summary>
        private void AddExistingModule(InsertionInfo insertionInfo)
        {
            if (ProjectService.OpenSolution == null)
            {
                return;
            }

            RxTestingUtil.OpenModulesDialog(true)
                .Reverse()
                .ForEach(node =>
                {
                    // The project that contains the module's file gets referenced from the suite's
                    // project. A module whose file lies in no project is still inserted, just
                    // without a reference.
                    var projectContainingTestModules = ProjectService.OpenSolution.FindProjectContainingFile(node.FileName);
                    if (projectContainingTestModules != null)
                    {
                        AddReferenceToTestSuiteProject(projectContainingTestModules);
                        // Telemetry is recorded only when the project name contains all three
                        // words, each checked separately and case-sensitively.
                        if (projectContainingTestModules.Name.Contains("Ranorex")
                            && projectContainingTestModules.Name.Contains("Automation")
                            && projectContainingTestModules.Name.Contains("Helpers"))
                        {
                            Client.Track(Ranorex.Core.RxTelemetry.Events.AddTestModule.AutomationHelpersModuleAdded(node.Name));
                        }
                    }

                    TestModuleLeaf moduleLeaf = null;

                    // A group from the browser becomes a ModuleGroupLeaf that refers to the group
                    // by its RefId. Any other node becomes a plain TestModuleLeaf that carries its
                    // module type.
                    if (node is ModuleBrowserGroupNode)
                    {
                        moduleLeaf = new ModuleGroupLeaf
                        {
                            NameInternal = node.Text,
                            ModuleGuid = node.RefId,
                        };
                        this.TestSuiteEditor.InsertNode(insertionInfo, moduleLeaf);
                    }
                    else
                    {
                        moduleLeaf = new TestModuleLeaf
                        {
                            NameInternal = node.Text,
                            DisplayedModulePath = string.Empty,
                            ModuleGuid = node.RefId,
                            Type = node.ModuleType,
                        };
                        this.TestSuiteEditor.InsertNode(insertionInfo, moduleLeaf);
                    }
                    if (moduleLeaf != null)
                    {
                        // Names and references are updated right after each insert, and the whole
                        // tree is refreshed once per module.
                        UpdateModuleName(moduleLeaf);
                    }
                    TestSuiteEditor.TvTestSuite.FullUpdate();
                });
        }

        /// <summary>
        /// The module variables are refreshed for the selected node's TestCaseNode before the
        /// dialog shows. If the selected node is not a test case, the as-cast passes null instead.
        /// </summary>
        void testSuiteEditor_TestCaseDialogOpening(object sender, TestCaseDialogOpeningEventArgs e)
        {
            testCaseDialog = e.Dialog;

            testCaseDialog.FormClosed += new FormClosedEventHandler(testCaseDialog_FormClosed);

            RxTestingUtil.RefreshAvailableModuleVariables(this.testSuiteEditor.SelectedNode.Tag as TestCaseNode);
            testCaseDialog.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The handler is removed with a new delegate instance. That works because delegate removal
        /// matches on target and method, not on the instance. The field is cleared so the next
        /// dialog starts fresh.
        /// </summary>
        void testCaseDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            TestCasePropertyDialog dialog = testCaseDialog;
            if (dialog != null)
            {
                dialog.FormClosed -= new FormClosedEventHandler(testCaseDialog_FormClosed);
                testCaseDialog = null;
            }
        }

        /// <summary>
        /// Each guard returns silently. A root test case runs the whole suite. Any other test case
        /// passes its Id with /testcase. A module leaf, including a ModuleGroupLeaf, passes its
        /// entry Id with /modulebyentryguid. Path.GetFileName strips the directory, so
        /// C:\work\Suite1 becomes Suite1.
        /// </summary>
        void ContextMenuItemPlay_Click(object sender, EventArgs e)
        {
            var sol = ProjectService.OpenSolution;
            if (sol == null) { return; }

            var testSuiteEntry = TestSuiteUtil.ToTestSuiteEntry(TestSuiteEditor.TvTestSuite.SelectedNode);
            if (testSuiteEntry == null) { return; }

            var testSuiteFileName = testSuiteEntry.Root.FileName;
            if (testSuiteFileName == null) { return; }

            var testSuiteProject = sol.FindProjectContainingFile(testSuiteFileName);
            if (testSuiteProject == null) { return; }

            var testCase = testSuiteEntry as TestCaseNode;
            if (testCase != null)
            {
                if (testCase.IsRootTestCase)
                {
                    Client.Track(Ranorex.Core.RxTelemetry.Events.RunTest.Event(Ranorex.Core.RxTelemetry.Events.RunTest.Type.TestSuite, DebuggerService.RunWithDebugger, Ranorex.Core.RxTelemetry.Events.RunTest.Trigger.ContextMenu));
                    RunSelectedRunConfig();
                }
                else
                {
                    Client.Track(Ranorex.Core.RxTelemetry.Events.RunTest.Event(Ranorex.Core.RxTelemetry.Events.RunTest.Type.TestCase, DebuggerService.RunWithDebugger, Ranorex.Core.RxTelemetry.Events.RunTest.Trigger.ContextMenu));
                    ProjectUtil.ExecuteProject(testSuiteProject, DebuggerService.RunWithDebugger, $"/testsuite:{Path.GetFileName(testSuiteFileName).QuoteIfNeeded()} /testcase:{testCase.Id}");
                }
                return;
            }

            var module = testSuiteEntry as TestModuleLeaf;
            if (module != null)
            {
                ProjectUtil.ExecuteProject(testSuiteProject, DebuggerService.RunWithDebugger, $"/testsuite:{Path.GetFileName(testSuiteFileName).QuoteIfNeeded()} /modulebyentryguid:{module.Id}");
            }
        }

        /// <summary>
        /// Works for any entry type, unlike Play. It runs the suite and passes the selected entry's
        /// Id with /rununtilentryguid.
        /// </summary>
        void ContextMenuItemPlayUntil_Click(object sender, EventArgs e)
        {
            var sol = ProjectService.OpenSolution;
            if (sol == null) { return; }

            var testSuiteEntry = TestSuiteUtil.ToTestSuiteEntry(TestSuiteEditor.TvTestSuite.SelectedNode);
            if (testSuiteEntry == null) { return; }

            var testSuiteFileName = testSuiteEntry.Root.FileName;
            if (testSuiteFileName == null) { return; }

            var testSuiteProject = sol.FindProjectContainingFile(testSuiteFileName);
            if (testSuiteProject == null) { return; }

            Client.Track(Ranorex.Core.RxTelemetry.Events.RunTest.Event(Ranorex.Core.RxTelemetry.Events.RunTest.Type.TestSuite, DebuggerService.RunWithDebugger, Ranorex.Core.RxTelemetry.Events.RunTest.Trigger.TestSuite));
            ProjectUtil.ExecuteProject(testSuiteProject, DebuggerService.RunWithDebugger, $"/testsuite:{Path.GetFileName(testSuiteFileName).QuoteIfNeeded()} /rununtilentryguid:{testSuiteEntry.Id}");
        }

        /// <summary>
        /// Every selected module must resolve to one project. If the first module has no project,
        /// or any later module's project differs by reference, the error message appears and
        /// nothing changes. An empty selection does nothing. Any exception is reported with
        /// ShowException rather than propagated.
        /// </summary>
        private void AddNewGroupedModules()
        {
            try
            {
                // group only modules of the same project
                var modules = TestSuiteUtil.GetTestSuiteEntries<TestModuleLeaf>(TestSuiteEditor.TvTestSuite.SelectedNodes);
                if (modules.Count > 0)
                {
                    var moduleProject = RxTestingUtil.GetProjectContainingModule(modules[0].ModuleGuid);
                    if (moduleProject == null)
                    {
                        ShowGroupErrorMessage();
                        return;
                    }
                    for (int i = 1; i < modules.Count; i++)
                    {
                        var nextModuleProject = RxTestingUtil.GetProjectContainingModule(modules[i].ModuleGuid);
                        if (nextModuleProject != moduleProject)
                        {
                            ShowGroupErrorMessage();
                            return;
                        }
                    }

                    var moduleGroupFileName = RxTestingUtil.GetModuleGroupsFileName(moduleProject);
                    if (moduleGroupFileName == null)
                    {
                        // A project without a module groups file gets a new one. If that also
                        // returns null, the method ends silently.
                        moduleGroupFileName = RxTestingUtil.AddNewModuleGroupsFileToProject(moduleProject);
                    }

                    if (moduleGroupFileName != null)
                    {
                        // Open the file.
                        var viewContent = FileService.OpenFile(moduleGroupFileName, true);
                        ModuleGroupsEditor moduleGroupsEditor = null;
                        if (viewContent != null)
                        {
                            // Get the editor.
                            moduleGroupsEditor = RxTestingUtil.GetModuleGroupsEditorByViewContent(viewContent);
                        }

                        if (moduleGroupsEditor != null)
                        {
                            // Asks the groups table for a name it does not yet contain, so the new
                            // group never collides with an existing one.
                            var groupName = moduleGroupsEditor.ModuleGroupTable.GetNewUniqueModuleGroupName();
                            // Add the new module group to the root node.
                            var moduleGroupNode = new ModuleGroupNode
                            {
                                NameInternal = groupName
                            };
                            IList<TestModuleLeaf> modulesToAdd;
                            // GroupSelectedModules runs first and fills modulesToAdd from the
                            // suite tree. Default values are copied only after the modules are
                            // added, because SetDefaultValueFromRecording walks the group's
                            // variable bindings.
                            this.testSuiteEditor.GroupSelectedModules(moduleGroupNode, out modulesToAdd);

                            moduleGroupsEditor.AddModuleGroup(moduleGroupNode, false);

                            // Add modules to the module group.
                            moduleGroupsEditor.AddModulesToGroup(moduleGroupNode, modulesToAdd, false);
                            SetDefaultValueFromRecording(moduleGroupNode);

                            // The new group is selected, fully expanded and put into edit mode.
                            // The groups file is then saved to disk directly.
                            moduleGroupsEditor.SelectNode(moduleGroupNode.Id);
                            moduleGroupsEditor.TvModuleGroups.SelectedNode.Expand(true);
                            moduleGroupsEditor.EditSelectedNode();
                            viewContent.PrimaryFile.SaveToDisk();
                        }
                        else
                        {
                            MessageService.ShowError("Failed to group selected modules. Unable to open 'Module Groups Editor'.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageService.ShowException(e, "Failed to group selected modules.");
            }
        }

        /// <summary>
        /// Uses the current project, or else the first project of the open solution. With neither
        /// available, nothing is added.
        /// </summary>
        private void AddNewModuleGroup(InsertionInfo insertionInfo)
        {
            var project = ProjectService.CurrentProject;

            if (project == null && ProjectService.OpenSolution != null)
            {
                project = ProjectUtil.GetFirstProject(ProjectService.OpenSolution);
            }

            if (project != null)
            {
                AddNewModuleGroup(project, insertionInfo);
            }
        }

        /// <summary>
        /// Gets or creates the project's module groups file, opens it, and lets the editor create a
        /// group at its root. A leaf that refers to that group by Id is then inserted into the
        /// suite. Unlike AddNewGroupedModules, this path does not save the groups file itself.
        /// </summary>
        private void AddNewModuleGroup(IProject project, InsertionInfo insertionInfo)
        {
            try
            {
                var moduleGroupFileName = RxTestingUtil.GetModuleGroupsFileName(project);
                if (moduleGroupFileName == null)
                {
                    moduleGroupFileName = RxTestingUtil.AddNewModuleGroupsFileToProject(project);
                }

                if (moduleGroupFileName != null)
                {
                    // Open the file.
                    var viewContent = FileService.OpenFile(moduleGroupFileName, true);
                    ModuleGroupsEditor moduleGroupsEditor = null;
                    if (viewContent != null)
                    {
                        // Get the editor.
                        moduleGroupsEditor = RxTestingUtil.GetModuleGroupsEditorByViewContent(viewContent);
                    }

                    if (moduleGroupsEditor != null)
                    {
                        // Add the new module group to the root node.
                        var moduleGroupNode = moduleGroupsEditor.AddModuleGroupToRoot();

                        var moduleLeaf = new ModuleGroupLeaf
                        {
                            NameInternal = moduleGroupNode.Name,
                            ModuleGuid = moduleGroupNode.Id
                        };

                        this.testSuiteEditor.InsertNode(insertionInfo, moduleLeaf);
                    }
                    else
                    {
                        MessageService.ShowError("Failed to add a new module group. Unable to open 'Module Groups Editor'.");
                    }
                }
            }
            catch (Exception e)
            {
                MessageService.ShowException(e, "Failed to add a new module group.");
            }
        }

        /// <summary>
        /// The new recording's files are created by RecorderUtil. The project of the first file is
        /// used for all of them, and an empty result adds nothing. Exceptions are shown to the
        /// user, not rethrown.
        /// </summary>
        private void AddNewRecordModule(InsertionInfo insertionInfo)
        {
            try
            {
                var fileItems = RecorderUtil.AddNewRecordModule();
                if (fileItems.Count > 0)
                {
                    var project = fileItems[0].Project;
                    AddModuleToTestSuite(fileItems, project, ModuleType.Recording, insertionInfo);
                }
            }
            catch (Exception e)
            {
                MessageService.ShowException(e, "Failed to add a new recorder module.");
            }
        }

        private void AddNewCodeModule(InsertionInfo insertionInfo)
        {
            try
            {
                var fileItems = ProjectUtil.AddNewUserCodeModule();
                if (fileItems.Count > 0)
                {
                    var project = fileItems[0].Project;
                    AddModuleToTestSuite(fileItems, project, ModuleType.UserCode, insertionInfo);
                }
            }
            catch (Exception e)
            {
                MessageService.ShowException(e, "Failed to add a new usercode module.");
            }
        }

        /// <summary>
        /// Each file's module GUID is looked up, and files without one are skipped. When at least
        /// one file exists, a single reference is added from the suite's project if it differs from
        /// the modules' project.
        /// </summary>
        private void AddModuleToTestSuite(ICollection<FileProjectItem> fileItems, IProject project, ModuleType moduleType, InsertionInfo insertionInfo)
        {
            if (project != null)
            {
                foreach (var fileItem in fileItems)
                {
                    var id = RxTestingUtil.GetModuleGuidByFileName(fileItem.FileName, true);
                    if (id != null)
                    {
                        AddModuleToTestSuite(fileItem, id, moduleType, insertionInfo);
                    }
                }

                // Add reference to project of test suite if it is not the same.
                if (fileItems.Any())
                {
                    var testSuiteFileName = this.TestSuiteEditor.TestSuite.FileName;
                    var testSuiteProject = ProjectService.OpenSolution.FindProjectContainingFile(testSuiteFileName);

                    if (testSuiteProject != null && testSuiteProject != project)
                    {
                        // Add reference between projects.
                        AddProjectReference(testSuiteProject, project);
                    }
                }
            }
        }

        /// <summary>
        /// The leaf is named after the file without its extension, so C:\mods\Login.cs becomes
        /// Login. DisplayedModulePath starts empty.
        /// </summary>
        private void AddModuleToTestSuite(ProjectItem projectItem, Ranorex.Core.CaseInsensitiveString id, ModuleType type, InsertionInfo insertionInfo)
        {
            var name = System.IO.Path.GetFileNameWithoutExtension(projectItem.FileName);
            var moduleLeaf = new TestModuleLeaf
            {
                NameInternal = name,
                DisplayedModulePath = string.Empty,
                ModuleGuid = id,
                Type = type
            };

            this.testSuiteEditor.InsertNode(insertionInfo, moduleLeaf);
        }

        private void ContextMenuItemOpen_Click(object sender, EventArgs e)
        {
            RxTestingUtil.OpenRelatedView(TestSuiteEditor.TvTestSuite.SelectedNode);
        }

        private void ContextMenuItemFindReferences_Click(object sender, EventArgs e)
        {
            RxTestingUtil.FindTestModuleReferences(TestSuiteEditor.TvTestSuite.SelectedNode);
        }

        /// <summary>
        /// Like the other creation handlers, this records telemetry before checking whether the
        /// insertion point is enabled.
        /// </summary>
        private void ContextMenuItemNewRecord_Click(object sender, EventArgs e)
        {
            Client.Track(Ranorex.Core.RxTelemetry.Events.AddTestModule.Event(Ranorex.Core.RxTelemetry.Events.AddTestModule.Type.RecordingModule, Ranorex.Core.RxTelemetry.Events.AddTestModule.Trigger.ContextMenu));

            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
            {
                return;
            }

            AddNewRecordModule(insertionInfo);
        }

        private void NewMenuItemAddRecordModule_Click(object sender, EventArgs e)
        {
            Client.Track(Ranorex.Core.RxTelemetry.Events.AddTestModule.Event(Ranorex.Core.RxTelemetry.Events.AddTestModule.Type.RecordingModule, Ranorex.Core.RxTelemetry.Events.AddTestModule.Trigger.MainMenu));

            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
            {
                return;
            }

            AddNewRecordModule(insertionInfo);
        }

        private void ContextMenuItemNewCode_Click(object sender, EventArgs e)
        {
            Client.Track(Ranorex.Core.RxTelemetry.Events.AddTestModule.Event(Ranorex.Core.RxTelemetry.Events.AddTestModule.Type.CodeModule, Ranorex.Core.RxTelemetry.Events.AddTestModule.Trigger.ContextMenu));

            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
            {
                return;
            }

            AddNewCodeModule(insertionInfo);
        }

        private void NewMenuItemAddCodeModule_Click(object sender, EventArgs e)
        {
            Client.Track(Ranorex.Core.RxTelemetry.Events.AddTestModule.Event(Ranorex.Core.RxTelemetry.Events.AddTestModule.Type.CodeModule, Ranorex.Core.RxTelemetry.Events.AddTestModule.Trigger.MainMenu));

            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
            {
                return;
            }

            AddNewCodeModule(insertionInfo);
        }

        /// <summary>
        /// Works on the current tree selection rather than an insertion point, and records no
        /// telemetry.
        /// </summary>
        private void ContextMenuItemGroupModules_Click(object sender, EventArgs e)
        {
            AddNewGroupedModules();
        }

        /// <summary>
        /// Like NewMenuItemAddGroup_Click, this records no telemetry before adding the group.
        /// </summary>
        private void ContextMenuItemNewGroup_Click(object sender, EventArgs e)
        {
            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
            {
                return;
            }

            AddNewModuleGroup(insertionInfo);
        }

        private void NewMenuItemAddGroup_Click(object sender, EventArgs e)
        {
            var insertionInfo = InsertionInfoUtil.GetInsertionInfoFromSender(sender);
            if (!insertionInfo.Enabled)
            {
                return;
            }

            AddNewModuleGroup(insertionInfo);
        }

        /// <summary>
        /// Only a left click runs the suite; other mouse buttons are ignored.
        /// </summary>
        private void ImageButtonPlay_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Client.Track(Ranorex.Core.RxTelemetry.Events.RunTest.Event(Ranorex.Core.RxTelemetry.Events.RunTest.Type.TestSuite, DebuggerService.RunWithDebugger, Ranorex.Core.RxTelemetry.Events.RunTest.Trigger.MainMenu));
                RunSelectedRunConfig();
            }
        }

        /// <summary>
        /// Runs the whole suite by passing only /testsuite with the suite's file name. Without an
        /// open solution, or without a project that contains the suite, nothing runs.
        /// </summary>
        private void RunSelectedRunConfig()
        {
            if (ProjectService.OpenSolution != null)
            {
                var testSuiteFileName = this.TestSuiteEditor.TestSuite.FileName;
                var testSuiteProject = ProjectService.OpenSolution.FindProjectContainingFile(testSuiteFileName);

                if (testSuiteProject != null)
                {
                    ProjectUtil.ExecuteProject(testSuiteProject, DebuggerService.RunWithDebugger, "/testsuite:" + Path.GetFileName(testSuiteFileName).QuoteIfNeeded());
                }
            }
        }

        /// <summary>
        /// Handling is deferred through SafeThreadAsyncCall to the workbench. Exceptions are caught
        /// and logged as fatal, because they are thrown outside this event's call stack.
        /// </summary>
        private void TvTestSuite_SelectionChanged(object sender, EventArgs e)
        {
            WorkbenchSingleton.SafeThreadAsyncCall(() =>
            {
                try
                {
                    this.OnSelectionChanged();
                }
                catch (Exception ex)
                {
                    logger.Fatal(ex);
                }
            });
        }

        /// <summary>
        /// Acts only while the module browser exists and is visible, and only for module leaves. A
        /// group leaf is selected by its GUID. Other modules are searched under their project's
        /// folder node first and, failing that, across the whole browser by GUID.
        /// </summary>
        private void OnSelectionChanged()
        {
            if ((SharpDevelopHelper.TestModuleBrowser == null) || !SharpDevelopHelper.TestModuleBrowser.Visible)
            {
                return;
            }

            var selectedNode = testSuiteEditor?.TvTestSuite?.SelectedNode;
            if (selectedNode == null)
            {
                return;
            }

            // ignore test cases selection...
            if (!(TestSuiteUtil.ToTestSuiteEntry(selectedNode) is TestModuleLeaf testModuleLeaf))
            {
                return;
            }

            var nodeToSelect = SharpDevelopHelper.TestModuleBrowser;
            if (nodeToSelect == null)
            {
                return;
            }

            if (testModuleLeaf.GetType() == typeof(ModuleGroupLeaf))
            {
                nodeToSelect.SelectNode(testModuleLeaf.ModuleGuid);
                return;
            }

            ModuleBrowserFolderNode folder = null;
            TreeNodeAdv subnode = null;
            var moduleFileName = RxTestingUtil.GetModuleLeafFileName(testModuleLeaf);
            // An empty string is passed when the module has no file name, so the lookup finds no
            // project and the search falls back to the global GUID search.
            var projectContaining = ProjectService.OpenSolution.FindProjectContainingFile(moduleFileName ?? string.Empty);
            if (projectContaining != null)
            {
                folder = TestModuleBrowser.GetModuleFolderNode(projectContaining.IdGuid, nodeToSelect);
            }
            if (folder != null)
            {
                subnode = nodeToSelect.TvTestModuleBrowser.FindNodeByTag(folder);
            }
            if (subnode != null)
            {
                nodeToSelect.SelectNode(subnode, testModuleLeaf.ModuleGuid, false);
            }
            else
            {
                nodeToSelect.SelectNode(testModuleLeaf.ModuleGuid);
            }
        }
        
        #region Component Designer generated code

        /// <summary>
        /// Container for designer-created components; it is disposed in Dispose when disposing is
        /// true.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only when disposing is true. Cleanup runs after
            // base.Dispose whatever the value of disposing.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);

            Cleanup();
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(RxTestSuite));
            this.testSuiteEditor = new Ranorex.Controls.TestSuiteEditor();
            this.SuspendLayout();
            this.testSuiteEditor.AllowDrop = true;
            resources.ApplyResources(this.testSuiteEditor, "testSuiteEditor");
            this.testSuiteEditor.IsReadOnly = false;
            this.testSuiteEditor.Name = "testSuiteEditor";
            this.testSuiteEditor.PlayEnabled = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.testSuiteEditor);
            this.AutoScrollMinSize = new System.Drawing.Size(0, 0);
            this.AutoScroll = false;
            this.Name = "RxTestSuite";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
