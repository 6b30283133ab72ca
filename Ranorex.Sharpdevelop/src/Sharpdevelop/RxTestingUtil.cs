/*
 * Connects the IDE's code model, project tree and open documents to test suites, module group
 * tables and the test module browser. A module GUID is found by reading the TestModule attribute
 * on parsed classes, or the id attribute of a recording file. GUIDs are mapped back to files,
 * classes and projects through the static maps of RxModuleDomVisitor. The refresh methods walk
 * every suite and group table, reusing the instance of an open editor or else loading from disk.
 * They update names, paths, variables and views, running UI work on the main thread through
 * SafeThreadCall and checking a BackgroundJobContext before each background step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Refactoring;
using Ranorex;
using Ranorex.Addins;
using Ranorex.Common.Extensions;
using Ranorex.Controls;
using Ranorex.Controls.Properties;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Sharpdevelop;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using Ranorex.Core.Recorder;
using ICSharpCode.SharpDevelop.Editor.Search;
using System.Drawing;

using StringTools = Ranorex.Core.StringTools;
using TestSuiteUtil = Ranorex.Controls.TestSuiteUtil;
using Ranorex.Core.Reporting;
using Ranorex.Common;
using Ranorex.Common.Types;
using System.Collections.Concurrent;
using static Ranorex.Common.Types.FilePath;
using static Ranorex.Common.Types.OptCombinators;
using static Ranorex.Core.Testing.TestSequenceUtil;
using ModuleGroupVarMap = System.Collections.Generic.Dictionary<Ranorex.Core.CaseInsensitiveString, System.Collections.Generic.List<Ranorex.Core.Data.ModuleGroupVariable>>;


namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// All members are static. The only shared state is the folder bitmap and the module group
    /// variable map, so callers coordinate only through those and the RxModuleDomVisitor maps.
    /// </summary>
    internal static class RxTestingUtil
    {
        #region Attributes
        public const string RxTestSuiteName = "Test Suite View";

        /// <summary>
        /// Loaded once when the type initialises and assigned to every folder node that
        /// GetOrAddModuleParentFolder creates, instead of fetching the icon per node.
        /// </summary>
        private static readonly Bitmap closedFolderBitmap =  IconService.GetBitmap("Menu_ClosedFolder16");

        /// <summary>
        /// Maps a module group id to the variables bound on that group. RefreshModuleGroupsInternal
        /// writes it and RefreshModuleGroups clears it when updateVariables is set, both inside
        /// main-thread calls. RefreshTestSuiteGroupVariables and GetMissingModules read it, so a
        /// group leaf has no variables and counts as missing until module groups have been
        /// refreshed with updateVariables.
        /// </summary>
        private static readonly IDictionary<CaseInsensitiveString, List<ModuleGroupVariable>>
            AvailableModuleGroupVariables = new ModuleGroupVarMap();
        #endregion

        #region public old methods
        public static IList<string> TestSuiteFileNames
        {
            // Builds a new list on every get by asking ProjectUtil for items with the test suite
            // extension. Callers that loop over it repeatedly repeat the lookup, which is why
            // RefreshTestingViewsOnDomUpdate copies it once.
            get
            {
                var testSuiteFileNames = new List<string>();

                foreach (var fpi in ProjectUtil.GetFileProjectItemsByExtension(
                                (CaseInsensitiveString)("." + FileExtensions.TestSuiteExtension)))
                    testSuiteFileNames.Add(fpi.FileName);

                return testSuiteFileNames;
            }
        }

        public static IList<string> ModuleGroupTableFileNames
        {
            // Projects ModuleGroupTableFPIs onto file names, again as a new list on every get.
            get
            {
                var moduleGroupsFileNames = new List<string>();

                foreach (var fpi in ModuleGroupTableFPIs)
                    moduleGroupsFileNames.Add(fpi.FileName);

                return moduleGroupsFileNames;
            }
        }

        public static List<FileProjectItem> ModuleGroupTableFPIs
        {
            get
            {
                // Group tables are recognised by file extension alone, with no check of their
                // content.
                return ProjectUtil.GetFileProjectItemsByExtension(ModuleGroupTable.FileExtensionWithDot);
            }
        }


        /// <summary>
        /// Gets all test suite instances of the solution
        /// </summary>
        private static IList<TestSuite> TestSuites
        {
            // Each file goes through GetTestSuiteByFileName, so an open editor's instance is
            // reused and other suites are loaded from disk. Files that fail to load return null
            // and are left out, so the count can be lower than TestSuiteFileNames.
            get
            {
                var testSuites = new List<TestSuite>();

                foreach (var fileName in TestSuiteFileNames)
                {
                    var ts = GetTestSuiteByFileName(fileName);

                    if (ts != null)
                        testSuites.Add(ts);
                }

                return testSuites;
            }
        }

        private static IList<ModuleGroupTable> ModuleGroupTables
        {
            // Same pattern as TestSuites for group tables: open instances are reused, unreadable
            // files are skipped, and each get loads any closed tables anew.
            get
            {
                var moduleGroups = new List<ModuleGroupTable>();

                foreach (var fileName in ModuleGroupTableFileNames)
                {
                    var moduleGroupTable = GetModuleGroupTable(fileName);

                    if (moduleGroupTable != null)
                        moduleGroups.Add(moduleGroupTable);
                }

                return moduleGroups;
            }
        }

        /// <summary>
        /// Picks the file to show for a code file. A project item with RecorderCode metadata whose
        /// DependentUpon is a recording resolves to that recording in the same directory; for
        /// example, C:\P\Rec.cs depending on recording R gives C:\P\R. Any other project item gives
        /// its own FileName, and a file outside the project is returned unchanged.
        /// GetModuleMainFileName applies the same rule to a known item.
        /// </summary>
        public static string GetModuleViewFileName(string codeFileName, IProject project)
        {
            var fpi = project.FindFile(codeFileName);

            if (fpi != null && fpi.HasMetadata("RecorderCode") && RecorderUtil.IsRecordingFile(fpi.DependentUpon))
            {
                codeFileName = Path.Combine(Path.GetDirectoryName(fpi.FileName), fpi.DependentUpon);
            }
            else if (fpi != null)
            {
                codeFileName = fpi.FileName;
            }

            return codeFileName;
        }

        /// <summary>
        /// Keeps a module leaf in step with the class name and path held in the RxModuleDomVisitor
        /// maps. A name change sets the owner's HasDirtyModules, which UpdateTestingView later uses
        /// to mark an open view dirty. A path change does not set that flag. Leaves without a GUID,
        /// or whose GUID is absent from a map, keep their current value.
        /// </summary>
        public static void UpdateTestModuleName(TestModuleLeaf module, ITestSuiteEntryRoot testingOwner)
        {
            if (module == null || module.ModuleGuid == null || testingOwner == null)
                return;

            var classNameMap = RxModuleDomVisitor.ModuleGuidToClassNameMap;
            var relativePathMap = RxModuleDomVisitor.ModuleGuidToRelativePathMap;

            string className;
            // The name is compared first so that HasDirtyModules is raised only by a real rename,
            // not on every refresh.
            if (classNameMap.TryGetValue(module.ModuleGuid, out className) && module.Name != className)
            {
                module.Name = className;
                testingOwner.HasDirtyModules = true;
            }

            string relativePath;
            if (relativePathMap.TryGetValue(module.ModuleGuid, out relativePath))
            {
                var displayedModulePath = GetDisplayedModulePath(module.ModuleGuid, relativePath, testingOwner.FileName);

                if (module.DisplayedModulePath != displayedModulePath)
                    module.DisplayedModulePath = displayedModulePath;
            }
        }

        #endregion

        #region internal old / static methods
        /// <summary>
        /// Returns the table of an open, undisposed groups editor when there is one, looked up on
        /// the main thread, so changes made in the view are seen and edited directly. Otherwise a
        /// new instance is loaded from disk that no view is tied to. Load errors are logged and
        /// give null, so every caller checks for null.
        /// </summary>
        internal static ModuleGroupTable GetModuleGroupTable(string fileName)
        {
            ModuleGroupTable groupTable = null;

            //1. If already open: return the current instance
            WorkbenchSingleton.SafeThreadCall(() =>
                {
                    var groupsView = (ModuleGroupsViewContent)
                            FileService.GetOpenFile(fileName, typeof(ModuleGroupsViewContent));

                    if (IsViewValid(groupsView))
                        groupTable = groupsView.ModuleGroupTable;
                });

            //2   If not opened: Open the file and return a new instance
            if (groupTable == null)
            {
                try
                {
                    groupTable = ModuleGroupTable.CreateFromFile(fileName);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }

            return groupTable;
        }
        /// <summary>
        /// Same two-step lookup as GetModuleGroupTable: the suite of an open, valid editor first,
        /// otherwise a new deserialised instance. Errors are logged and return null.
        /// </summary>
        internal static TestSuite GetTestSuiteByFileName(string fileName)
        {
            TestSuite testSuite = null;

            //1. If testsuite documnet is already open: return the current instance
            WorkbenchSingleton.SafeThreadCall(() =>
                {
                    var testSuiteView = FileService.GetOpenFile(fileName, typeof(RxTestSuitePrimaryViewContent)) 
                                                    as RxTestSuitePrimaryViewContent;

                    if (IsViewValid(testSuiteView))
                    {
                        // A valid view without an editor falls through to loading from disk, so
                        // the caller then works on a copy that the view does not show.
                        if (testSuiteView.TestSuiteEditor != null)
                            testSuite = testSuiteView.TestSuiteEditor.TestSuite;
                    }
                });

            //2 If testsuite document is not opened: Open the file and return a new instance
            if (testSuite == null)
            {
                try
                {
                    testSuite = TestSuite.DeserializationHelper.CreateFromFile(
                                                    fileName, null, false);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }

            return testSuite;
        }

        /// <summary>
        /// Collects the owner's modules on the main thread as an array snapshot, then renames and
        /// re-paths them one by one on the calling thread. The cast to ITestSuiteEntryRootInternal
        /// throws inside the main-thread call if the owner does not implement it.
        /// </summary>
        internal static void UpdateTestModuleNames(ITestSuiteEntryRoot testingOwner)
        {
            IList<TestModuleLeaf> allModules = new List<TestModuleLeaf>();

            WorkbenchSingleton.SafeThreadCall(() =>
            {
                allModules = ((ITestSuiteEntryRootInternal)testingOwner).EntryManager.GetAllTestModules().ToArray();
            });

            foreach (var module in allModules)
                UpdateTestModuleName(module, testingOwner);
        }

        /// <summary>
        /// Background job run after the code model changes. Both file-name lists are copied in one
        /// main-thread call, so the loops below do not touch project state from the job thread.
        /// Each suite, then each group table, is refreshed as its own step, and every step is
        /// skipped once the context is cancelled. Exceptions are logged and rethrown so the job
        /// runner sees them.
        /// </summary>
        internal static void RefreshTestingViewsOnDomUpdate(BackgroundJobContext context)
        {
            var testSuiteFileNamesCopy = new List<string>(0);
            var moduleGroupTableFileNamesCopy = new List<string>(0);

            try
            {
                SafeThreadBackgroundJobContextCall(() =>
                {
                    testSuiteFileNamesCopy = TestSuiteFileNames.ToList();
                    moduleGroupTableFileNamesCopy = ModuleGroupTableFileNames.ToList();
                }, context);

                foreach (var testSuiteFileName in testSuiteFileNamesCopy)
                {
                    var name = testSuiteFileName;
                    // Each refresh loads or reuses the document itself, so one unreadable file
                    // only yields a null table or suite and does not stop the others.
                    BackgroundJobContextCall(() => RefreshTestSuite(name, context), context);
                }

                foreach (var groupTableFileName in moduleGroupTableFileNamesCopy)
                {
                    var name = groupTableFileName;
                    BackgroundJobContextCall(() => RefreshModuleGroupTable(name, context), context);
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the first class in list order that declares a module GUID by the rules of
        /// FindModuleGuidByClass, or null for an empty list or when no class qualifies.
        /// </summary>
        internal static IClass FindModuleClass(IList<IClass> classes)
        {
            foreach (var iClass in classes)
            {
                if (FindModuleGuidByClass(iClass) != null)
                    return iClass;
            }

            return null;
        }

        /// <summary>
        /// Handles two shapes of control: one that is itself an ITestingEditor, and an RxTestSuite
        /// that holds its editor in TestSuiteEditor. A null view or any other control gives null.
        /// ContainsTestingView checks the same two shapes.
        /// </summary>
        internal static ITestingEditor GetTestingEditorByViewContent(IViewContent viewContent)
        {
            if (viewContent != null)
            {
                if (viewContent.Control is ITestingEditor)
                    return ((ITestingEditor) viewContent.Control);
                
                if (viewContent.Control is RxTestSuite)
                    return ((RxTestSuite) viewContent.Control).TestSuiteEditor;
            }

            return null;
        }

        /// <summary>
        /// Group leaves carry a group id in ModuleGuid, so they are resolved through the group
        /// tables. Plain modules go through code classes and then recordings.
        /// </summary>
        internal static string GetModuleLeafFileName(TestModuleLeaf module)
        {
            if (module is ModuleGroupLeaf)
                return GetFileNameByModuleGroupId(module.ModuleGuid);

            return GetFileNameByModuleGuid(module.ModuleGuid);
        }

        internal static CaseInsensitiveString GetModuleGuidByFileName(string fileName,
                                                    bool forceParseFile)
        {
            // Passes searchPartialClasses as false, so only classes declared in this file itself
            // are examined.
            return GetModuleGuidByFileName(fileName, forceParseFile, false);
        }
        /// <summary>
        /// Asks for the first GUID only (stopOnFirstFind true) and returns it, or null when the
        /// file declares no module.
        /// </summary>
        internal static CaseInsensitiveString GetModuleGuidByFileName(string fileName,
                                                    bool forceParseFile, bool searchPartialClasses)
        {
            IList<CaseInsensitiveString> guids =
                GetModuleGuidsByFileName(fileName, forceParseFile, searchPartialClasses, true);

            return guids.Count > 0 ? guids[0] : null;
        }

        internal static CaseInsensitiveString GetModuleGuid(ICompilationUnit compilationUnit, bool forceParseFile, bool searchPartialClasses)
        {
            // Same first-GUID shortcut as GetModuleGuidByFileName, but it starts from a
            // compilation unit already in hand.
            IList<CaseInsensitiveString> guids = GetModuleGuids(compilationUnit, forceParseFile, searchPartialClasses, true);

            return guids.Count > 0 ? guids[0] : null;
        }
        /// <summary>
        /// Collects the distinct module GUIDs declared by the unit's classes. When
        /// searchPartialClasses is set, it also collects those from the other files of each partial
        /// class. Units whose project content has no IProject are not searched and give an empty
        /// list. A dictionary serves as the set, so a GUID found in two parts appears once.
        /// Exceptions are logged, and the GUIDs gathered so far are returned.
        /// </summary>
        internal static IList<CaseInsensitiveString> GetModuleGuids(ICompilationUnit compilationUnit,
            bool forceParseFile, bool searchPartialClasses, bool stopOnFirstFind)
        {
            Dictionary<CaseInsensitiveString, object> guids = new Dictionary<CaseInsensitiveString, object>();
            try
            {
                if ((compilationUnit?.ProjectContent?.Project as IProject) != null)
                {
                    foreach (var id in FindModuleGuidsByClasses(compilationUnit.Classes))
                    {
                        guids[id] = null;
                        // Count equals 1 right after the first insertion, so with stopOnFirstFind
                        // the result always has exactly one element.
                        if (stopOnFirstFind && guids.Count == 1)
                            return new List<CaseInsensitiveString>(guids.Keys);
                    }

                    if (searchPartialClasses)
                    {
                        foreach (var iClass in compilationUnit.Classes)
                        {
                            foreach (string partialClassFileName in GetPartialClassFileNames(iClass))
                            {
                                // The unit's own file is skipped because its classes were already
                                // searched above. The other parts are searched with
                                // searchPartialClasses false, so this never recurses beyond one
                                // level.
                                if (partialClassFileName != compilationUnit.FileName)
                                {
                                    foreach (CaseInsensitiveString moduleGuid in GetModuleGuidsByFileName(partialClassFileName, forceParseFile, false, false))
                                    {
                                        guids[moduleGuid] = null;
                                        if (stopOnFirstFind && guids.Count == 1)
                                            return new List<CaseInsensitiveString>(guids.Keys);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }

            return new List<CaseInsensitiveString>(guids.Keys);
        }

        /// <summary>
        /// Group leaves are tested first so that they open their group table rather than being
        /// handled as a code module. Entries that are neither kind return false without opening
        /// anything.
        /// </summary>
        internal static bool OpenRelatedView(TreeNodeAdv nodeAdv)
        {
            TestSuiteEntry testSuiteEntry = TestSuiteUtil.ToTestSuiteEntry(nodeAdv);

            var group = testSuiteEntry as ModuleGroupLeaf;
            if (group != null)
                return OpenModuleGroupView(group.ModuleGuid);

            var module = testSuiteEntry as TestModuleLeaf;
            if (module != null)
                return OpenTestModuleView(module);

            return false;
        }

        /// <summary>
        /// Finds where a module or group is used, starting from either a module browser node or a
        /// test suite tree entry. For a module leaf the module GUID is the search id; for a group
        /// node it is the entry id. Other node kinds leave the id null.
        /// </summary>
        internal static void FindTestModuleReferences(TreeNodeAdv node)
        {
            IClass targetClass = null;
            CaseInsensitiveString id = null;
            string displayName = null;

            var tag = node.Tag as ModuleBrowserNode;
            if (tag != null){
                id = tag.RefId;
                displayName = tag.Text;
            }
            else
            {
                var tsEntry = TestSuiteUtil.ToTestSuiteEntry(node);

                if (tsEntry != null && 
                    (tsEntry is TestModuleLeaf || tsEntry is ModuleGroupNode))
                {
                    var module = tsEntry as TestModuleLeaf;

                    id = module != null && module.ModuleGuid != null 
                        ? module.ModuleGuid
                        : tsEntry.Id;

                    displayName = tsEntry.Name;
                }
            }

            // A null id gives a null class, because GetModuleClassByGuid checks the GUID first, so
            // unresolved nodes take the non-code path below.
            targetClass = GetModuleClassByGuid(id);
            
            if (targetClass != null && targetClass.ProjectContent != null &&
                            targetClass.ProjectContent.Project != null)
            {
                // Modules backed by a class in a project go through the code-reference resolver,
                // which also scans suites and group tables. The non-code search below is then not
                // needed.
                FindTestModuleReferences(targetClass);
                return;
            }

            // Without a code class only suites and group tables are scanned for the id. The dialog
            // can be cancelled, and cancelled searches show no results.
            using (AsynchronousWaitDialog monitor
                    = AsynchronousWaitDialog.ShowWaitDialog("${res:SharpDevelop.Refactoring.FindReferences}", true)){

                var foundRefs = new List<SearchResultMatch>();

                FindNonCodeTestModuleReferences(
                    new HashSet<CaseInsensitiveString>() { id }, foundRefs, monitor);

                if (!monitor.CancellationToken.IsCancellationRequested)
                    SharpDevelopHelper.ShowSearchResults(foundRefs, displayName);
            }
        }

        #endregion

        #region internal / static methods
        /// <summary>
        /// Rebuilds the group nodes of a module browser. BeginUpdate and EndUpdate bracket the
        /// whole run. EndUpdate runs in finally and is passed false when the context was cancelled.
        /// Clearing nodes, optionally clearing the shared variable map, and reading the project
        /// items happen in one main-thread step. Each table is then loaded as a job step, and its
        /// nodes are built back on the main thread.
        /// </summary>
        internal static void RefreshModuleGroups(TestModuleBrowser moduleBrowser, BackgroundJobContext context = null,
            bool updateVariables = true)
        {
            if (BackgroundJobContext.IsCanceled(context))
                return;
            
            var maduleGroupTableFPIs = new List<FileProjectItem>(0);

            try
            {
                WorkbenchSingleton.SafeThreadCall(moduleBrowser.BeginUpdate);

                SafeThreadBackgroundJobContextCall(() =>
                {
                    moduleBrowser.ClearModuleGroups();

                    // With updateVariables false, entries from an earlier refresh stay in the map,
                    // because RefreshModuleGroupsInternal does not rewrite them in that mode.
                    if (updateVariables)
                        AvailableModuleGroupVariables.Clear();

                    maduleGroupTableFPIs = ModuleGroupTableFPIs;
                }, context);

                foreach (var fileProjectItem in maduleGroupTableFPIs)
                {
                    ModuleGroupTable moduleGroupTable = null;
                    var fpi = fileProjectItem;

                    BackgroundJobContextCall(() => { moduleGroupTable = GetModuleGroupTable(fpi.FileName); }, context);

                    if (moduleGroupTable != null) {

                        // Each table's nodes go under the project that owns its file item, so a
                        // solution with tables in several projects gets one Groups folder per
                        // project.
                        var groupFpi = fileProjectItem;

                        SafeThreadBackgroundJobContextCall(
                            ()=>RefreshModuleGroupsInternal(moduleBrowser,groupFpi.Project,
                                moduleGroupTable,updateVariables), context);
                    }
                }
            }
            catch (Exception ex){
                LoggingService.Error(ex);
                throw;
            }
            finally{

                WorkbenchSingleton.SafeThreadCall(
                    () => moduleBrowser.EndUpdate(! BackgroundJobContext.IsCanceled(context)));
            }
        }


        /// <summary>
        /// Recomputes a module node's path text by calling GetDisplayedModulePath with the module's
        /// own file as the reference file. With that input the same-project branch is taken when
        /// the project is known: an ambiguous class name keeps the path minus its first segment,
        /// and a unique one shows nothing. Detached recorder modules are left as they are.
        /// </summary>
        internal static void UpdateGroupModulePath(ModuleBrowserNode node)
        {
            var moduleNode = node as ModuleBrowserModuleNode;
            if (moduleNode != null && moduleNode.ModuleType != ModuleType.DetachedRecorderModule)
            {
                try
                {
                    // The path is blanked first, so if the map indexers below throw for an unknown
                    // GUID, the node shows an empty path rather than a stale one. Only a fixed
                    // message is logged.
                    moduleNode.ModulePath = string.Empty;

                    var newModulePath = GetDisplayedModulePath(
                        node.RefId,
                        RxModuleDomVisitor.ModuleGuidToRelativePathMap[node.RefId],
                        RxModuleDomVisitor.ModuleGuidToFileNameMap[node.RefId]);

                    moduleNode.ModulePath = newModulePath;
                }
                catch
                {
                    LoggingService.Error("Could not update group module path");
                }
            }
        }

        /// <summary>
        /// Recording modules get the recorder node class and every other type gets the user code
        /// node class. The node is attached to the model of the main test module browser, whichever
        /// browser it will be inserted into, and is registered with the update observer. If that
        /// fails it is logged, and the node is still returned with its icon and tag set.
        /// </summary>
        internal static ModuleNodeStudio CreateModuleNodeStudio(string text, CaseInsensitiveString guid,
            string fileName, ModuleType type, object tag)
        {
            ModuleNodeStudio node;

            if (type == ModuleType.Recording)
                node = new RecorderModuleNodeStudio(text, guid, fileName);
            else
                node = new UserCodeModuleNodeStudio(text, guid, fileName);

            node.ModuleType = type;

            try
            {
                node.Model = SharpDevelopHelper.TestModuleBrowser.RootNode.Model;
                UpdateTreeNodeRecorder.Instance.Attach(node);
            }
            catch (Exception ex)
            {
                LoggingService.Error("Could not attach node '" + node + "' to UpdateTreeNode observer.", ex);
            }

            node.Image = TestSuiteUtil.GetTestModuleIcon(type, guid);
            node.Tag = tag;

            return node;
        }

        /// <summary>
        /// Fills a module browser with project, folder and module nodes for every project of the
        /// open solution, and returns at once when no solution is open. RxModuleDomVisitor's static
        /// IncludeModules and IncludeProperties switches are set for this run on the main thread.
        /// They are restored in finally, so later visitors see their earlier values even after an
        /// exception.
        /// </summary>
        internal static void RefreshTestModuleBrowser(TestModuleBrowser testModuleBrowser, bool includeExternalReferences,
            bool includeModules, bool includeNonModuleFolders, bool includeProperties, bool showRootFolders,
            BackgroundJobContext context = null)
        {
            var openSolution = ProjectService.OpenSolution;

            if (openSolution == null)
                return;

            bool oldIncludeModulesValue = true;
            bool oldIncludeProperties = true;

            try
            {
                WorkbenchSingleton.SafeThreadCall(() =>
                {
                    oldIncludeModulesValue = RxModuleDomVisitor.IncludeModules;
                    oldIncludeProperties = RxModuleDomVisitor.IncludeProperties;

                    RxModuleDomVisitor.IncludeModules = includeModules;
                    RxModuleDomVisitor.IncludeProperties = includeProperties;

                    WorkbenchSingleton.SafeThreadCall(testModuleBrowser.BeginUpdate);
                });

                // The project list is snapshotted on the main thread. A cancelled context then
                // skips each remaining project while still reaching the finally block.
                var projects = WorkbenchSingleton.SafeThreadFunction(() => openSolution.Projects.ToArray());

                foreach (var project in projects)
                {
                    if (BackgroundJobContext.IsCanceled(context) || project == null)
                        continue;

                    var prj = project;

                    // Folder nodes are created before the visitor runs, so the modules the visitor
                    // adds can be placed into existing folder nodes.
                    WorkbenchSingleton.SafeThreadCall(() =>
                    {
                        if (includeNonModuleFolders)
                            AddFolderNodes(prj, testModuleBrowser, showRootFolders);

                        new RxModuleDomProjectVisitor(prj, null, testModuleBrowser)
                        {
                            IncludeExternReferences = includeExternalReferences,
                            IncludeRootFolders = showRootFolders
                        }.Visit();
                    });

                    // Modules seen again in the class map are no longer missing, so any pending
                    // task reporting their removal is dropped after each project.
                    RemoveExistingModuleRemoveTasks(RxModuleDomVisitor.ModuleGuidToClassMap.Keys);
                }
            }
            finally
            {
                WorkbenchSingleton.SafeThreadCall(() =>
                {
                    RxModuleDomVisitor.IncludeModules = oldIncludeModulesValue;
                    RxModuleDomVisitor.IncludeProperties = oldIncludeProperties;

                    testModuleBrowser.EndUpdate(!BackgroundJobContext.IsCanceled(context));
                });
            }
        }

        /// <summary>
        /// Loads every group table in turn, open or from disk, until one holds the id. Returns that
        /// table's file name, or null when none holds it.
        /// </summary>
        internal static string GetFileNameByModuleGroupId(CaseInsensitiveString id)
        {
            return ModuleGroupTables.FirstOrDefault(mt => mt.EntryManager.ContainsKey(id))?.FileName;
        }

        /// <summary>
        /// Shows a selection dialog listing modules, including those from external references,
        /// without folders or properties. With showGroups the root folders and group nodes are
        /// added too, without touching the shared group variable map. Returns the chosen nodes on
        /// OK, otherwise an empty list.
        /// </summary>
        internal static IEnumerable<ModuleBrowserModuleNode> OpenModulesDialog(bool showGroups)
        {
            using (var selectionDialog = new TestModuleSelectionDialog())
            {
                RefreshTestModuleBrowser(selectionDialog.TestModuleBrowser, true, true, false, false, showGroups);

                if (showGroups)
                    RefreshModuleGroups(selectionDialog.TestModuleBrowser, null, false);

                selectionDialog.TestModuleBrowser.TvTestModuleBrowser.ExpandAll();
                selectionDialog.StartPosition = FormStartPosition.CenterParent;

                if (selectionDialog.ShowDialog() == DialogResult.OK)
                    return selectionDialog.CurrentModuleBrowserNodes;
            }

            return new List<ModuleBrowserModuleNode>();
        }

        /// <summary>
        /// Turns a file dragged from the project browser into one new test module leaf for a suite
        /// tree. The file must yield a module GUID and a non-empty name, otherwise the Opt is
        /// empty. The name comes from the class name map, falling back to the file name without
        /// extension.
        /// </summary>
        internal static Opt<TreeNodeAdv[]> CreateDropModuleFromFileNode(FileNode fileNode, ITestSuiteEntryRoot owner,
            TestSuiteTreeModel treeModel)
        {
            var moduleGuid = GetModuleGuidByFileName(fileNode.FileName, true);

            if (moduleGuid == null)
                return default(Opt<TreeNodeAdv[]>);

            var moduleType = TestSuiteUtil.GetTestModuleType(fileNode.FileExtension);

            string moduleName;
            if (!RxModuleDomVisitor.ModuleGuidToClassNameMap.TryGetValue(moduleGuid, out moduleName))
                moduleName = Path.GetFileNameWithoutExtension(fileNode.FileName);

            if (string.IsNullOrEmpty(moduleName))
                return default(Opt<TreeNodeAdv[]>);

            var directoryNode = fileNode.Parent as DirectoryNode;
            // The relative path starts with the project name; for example, project Tests and
            // folder Login give Tests\Login. GetDisplayedModulePath then shortens it relative to
            // the owner's file.
            var relativePath = Path.Combine(directoryNode.Project.Name, directoryNode.RelativePath);
            var displayedModulePath = GetDisplayedModulePath(moduleGuid, relativePath, owner.FileName);

            // The leaf's own id is a new GUID, separate from ModuleGuid, so dropping the same
            // module twice gives two entries that both point to it.
            var module = new TestModuleLeaf(Guid.NewGuid().ToCaseInsensitiveString())
                             {
                                 NameInternal = moduleName,
                                 DisplayedModulePath = displayedModulePath,
                                 ModuleGuid = moduleGuid,
                                 Type = moduleType
                             };

            var treeNode = new TreeNodeAdv(new TestSuiteNode(module, treeModel, null));

            return new Opt<TreeNodeAdv[]>(new[] { treeNode });
        }

        /// <summary>
        /// Opens the file, and when its view carries a repository, opens the variable editor with
        /// no variable preselected.
        /// </summary>
        internal static void OpenTestVariableDialog(string fileName)
        {
            var viewContent = FileService.OpenFile(fileName) as AbstractViewContentWithRepository;

            if (viewContent != null)
                SelectTestVariable(null, viewContent);
        }

        /// <summary>
        /// Does nothing when the view has no item recorder. With a property node, the editor opens
        /// on the variable named by the node's text; without one, no variable is preselected.
        /// </summary>
        internal static void SelectTestVariable(ModuleBrowserPropertyNode moduleProperty,
            AbstractViewContentWithRepository viewContent)
        {
            var itemRecorder = RecorderUtil.GetItemRecorderByViewContent(viewContent);

            if (itemRecorder == null)
                return;

            if (moduleProperty != null)
                itemRecorder.OpenVariableStoreEditorForm((CaseInsensitiveString)moduleProperty.Text);
            else
                itemRecorder.OpenVariableStoreEditorForm(null);
        }

        /// <summary>
        /// With four bool arguments C# prefers the overload that needs no default values, so this
        /// calls the four-bool overload with setViewIsDirty and forceWriteToFile both false.
        /// </summary>
        public static void UpdateTestingView(ITestSuiteEntryRoot testingOwner, bool reload)
        {
            UpdateTestingView(testingOwner, reload, false, false);
        }

        /// <summary>
        /// Updates the views of the testing owner; <paramref name="reScanModules"/> reads the module names anew,
        /// <paramref name="updateReferencedAssemblies"/> writes the file even where it is open (its references changed).
        /// </summary>
        public static void UpdateTestingView(ITestSuiteEntryRoot testingOwner, bool forceUpdate = false, bool saveTestModuleIfModified = true,
            bool reScanModules = false, bool updateReferencedAssemblies = false)
        {
            if (reScanModules)
                UpdateTestModuleNames(testingOwner);

            // Again the four-bool overload is chosen: forceUpdate becomes reload,
            // saveTestModuleIfModified becomes setViewIsDirty, and updateReferencedAssemblies
            // becomes forceWriteToFile.
            UpdateTestingView(testingOwner, forceUpdate, saveTestModuleIfModified, updateReferencedAssemblies);
        }
        /// <summary>
        /// Has two paths. If the file is not open, or forceWriteToFile is set, a dirty owner is
        /// serialised to XML and saved straight to disk and no view is touched. Otherwise every
        /// registered view of the open file that has a testing editor is refreshed. With reload the
        /// model is rebuilt and editor-changed is signalled as true; without it the tree gets a
        /// full update and editor-changed is false.
        /// </summary>
        public static void UpdateTestingView(ITestSuiteEntryRoot testingOwner, bool reload, bool setViewIsDirty, bool forceWriteToFile = false)
        {
            if (forceWriteToFile || !FileService.IsOpened(testingOwner.FileName))
            {
                if (testingOwner.IsDirty)
                {
                    FileService.SafeFileSave(testingOwner.FileName, ((ISerializableToXmlDoc)testingOwner).ToXmlDoc(), true);
                }

                return;
            }

            //file is opened
            var openedFile = FileService.GetOpenedFile(testingOwner.FileName);

            // The file can be reported as open while GetOpenedFile still returns null, and then
            // there is nothing to update.
            if (openedFile == null)
                return;

            foreach (var viewContent in openedFile.RegisteredViewContents)
            {
                var testingEditor = GetTestingEditorByViewContent(viewContent);

                if (testingEditor == null)
                    continue;

                var prop = new Dictionary<string, object>();

                if (reload)
                {
                    prop.Add(TestingEditorBase.PropertyEditorChangedName, true);
                    testingEditor.RefreshModel();
                    testingEditor.UpdateTestingEditor(prop);
                }
                else
                {
                    prop.Add(TestingEditorBase.PropertyEditorChangedName, false);

                    testingEditor.TreeView.FullUpdate();

                    testingEditor.UpdateTestingEditor(prop);

                    var contentDirty = viewContent as ICanBeDirty;
                    // Only views that are not yet dirty are adjusted, so an existing unsaved state
                    // is never cleared here.
                    if (contentDirty != null
                        && !contentDirty.IsDirty)
                    {
                        if (setViewIsDirty)
                        {
                            viewContent.PrimaryFile.IsDirty = testingEditor.IsDirty;
                        }

                        // Runs after the assignment above, so an owner with renamed modules leaves
                        // the view dirty even when the editor itself reports clean.
                        if (setViewIsDirty && testingEditor.Owner != null
                            && testingEditor.Owner.HasDirtyModules)
                        {
                            viewContent.PrimaryFile.IsDirty = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any registered view holds a testing editor in one of the two control
        /// shapes.
        /// </summary>
        public static bool ContainsTestingView(OpenedFile openedFile)
        {
            foreach (var viewContent in openedFile.RegisteredViewContents)
            {
                if (ContainsTestingView(viewContent))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null for views that are not group views or have no control. A control of another
        /// type makes the cast throw.
        /// </summary>
        public static ModuleGroupsEditor GetModuleGroupsEditorByViewContent(IViewContent viewContent)
        {
            var moduleGroupsView = viewContent as ModuleGroupsViewContent;

            if (moduleGroupsView != null && moduleGroupsView.Control != null)
                return (ModuleGroupsEditor) moduleGroupsView.Control;

            return null;
        }

        /// <summary>
        /// Resolves the module's file by GUID, then asks the solution which project holds it.
        /// Returns null when no solution is open.
        /// </summary>
        public static IProject GetProjectContainingModule(CaseInsensitiveString moduleGuid)
        {
            var solution = ProjectService.OpenSolution;

            if (solution != null)
            {
                var fileName = GetFileNameByModuleGuid(moduleGuid);
                return solution.FindProjectContainingFile(fileName);
            }

            return null;
        }

        /// <summary>
        /// First tries the code model: the class that declares the GUID, then its project item.
        /// Classes outside an IProject are looked up solution-wide. Recorder code is redirected to
        /// its recording by GetModuleMainFileName.
        /// </summary>
        public static string GetFileNameByModuleGuid(CaseInsensitiveString guid)
        {
            //Search in our parsed ParseInformation
            var iClass = GetModuleClassByGuid(guid);
            FileProjectItem fpi = null;
            if (iClass != null)
            {
                var p = iClass.ProjectContent.Project as IProject;
                if (p != null)
                {
                    fpi = p.FindFile(iClass.CompilationUnit.FileName);
                }
                else
                {
                    fpi = ProjectService.FindFile(iClass.CompilationUnit.FileName);
                }
            }
            if (fpi != null)
            {
                return GetModuleMainFileName(fpi);
            }
            //search id in all recording and repositories
            foreach (var item in FpiUtil.FindAllRecFpis())
            {
                // Fallback for modules without a class: reads the id attribute of the record table
                // root in each recording file and returns the first recording that matches. This
                // touches every recording on disk.
                if (XmlTools.PreviewXmlAttribute(item.FileName, new PreviewXmlData(XmlNodeNames.RecordTable.RecordTableDoc, "id")) == guid)
                {
                    return item.FileName;
                }
            }
            return null;
        }

        public static IList<CaseInsensitiveString> GetModuleGroupsGuid(string fileName)
        {
            // The extension is compared with ==, which is case-sensitive, so a file whose
            // extension differs only in case gives an empty list.
            if (Path.GetExtension(fileName) == ModuleGroupTable.FileExtensionWithDot)
            {
                var moduleGroupTable = GetModuleGroupTable(fileName);
                if (moduleGroupTable != null)
                    return new List<CaseInsensitiveString>(moduleGroupTable.EntryManager.Keys);
            }

            return new List<CaseInsensitiveString>();
        }

        /// <summary>
        /// Returns every attribute on the unit's classes whose return type name plus the
        /// "Attribute" suffix equals the TestModuleAttribute type name. Unlike
        /// FindModuleGuidByClass it checks neither the positional GUID nor ITestModule.
        /// </summary>
        public static IList<IAttribute> GetTestModuleAttributesByCompilationUnit(ICompilationUnit compilationUnit)
        {
            IList<IAttribute> result = new List<IAttribute>();

            foreach (var item in compilationUnit.Classes)
            {
                foreach (var attribute in item.Attributes)
                {
                    var returnType = attribute.AttributeType as AttributeReturnType;
                    string attributeName = returnType != null ? returnType.NameInternal + "Attribute" : string.Empty;

                    string checkName = typeof (TestModuleAttribute).Name;

                    if (attributeName == checkName)
                        result.Add(attribute);
                }
            }

            return result;
        }

        public static void ShowWarningsPad()
        {
            // Asserts the caller is on the main thread before touching the pad. The cast throws if
            // the error list pad's content is of another type.
            WorkbenchSingleton.AssertMainThread();

            var padDescriptor = WorkbenchSingleton.Workbench.GetPad(typeof(ErrorListPad));

            var pad = (ErrorListPad)padDescriptor.PadContent;
            pad.ShowWarnings = true;
            pad.BringToFront();
        }

        /// <summary>
        /// True only when the pad descriptor exists and the layout reports it activated. Any
        /// exception while asking is treated as not shown.
        /// </summary>
        public static bool IsPadShown(Type padType)
        {
            try
            {
                var padDescriptor = WorkbenchSingleton.Workbench.GetPad(padType);

                var layout = WorkbenchSingleton.Workbench.WorkbenchLayout;

                if (padDescriptor != null && layout != null
                    && layout.IsActivated(padDescriptor))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Collects every module leaf in any group table whose ModuleGuid equals the given GUID,
        /// loading closed tables from disk. Returns an empty list when there is none.
        /// </summary>
        public static IList<TestModuleLeaf> GetMissingModules(CaseInsensitiveString moduleGuid)
        {
            var allModules = GetAllModuleGroupsModules();

            var missingModules = new List<TestModuleLeaf>();
            foreach (var module in allModules)
            {
                if (module.ModuleGuid == moduleGuid)
                    missingModules.Add(module);
            }

            return missingModules;
        }

        /// <summary>
        /// A group leaf counts as missing when its group id has no entry in
        /// AvailableModuleGroupVariables. A leaf of exactly type TestModuleLeaf counts as missing
        /// when its GUID is absent from the class name map. Other subclasses are never reported.
        /// </summary>
        public static IList<TestModuleLeaf> GetMissingModules(
                IList<TestModuleLeaf> modules)
        {
            var missingModules = new List<TestModuleLeaf>();
            var classMap = RxModuleDomVisitor.ModuleGuidToClassNameMap;

            foreach (var module in modules)
            {
                if ((module is ModuleGroupLeaf &&
                        ! AvailableModuleGroupVariables.ContainsKey(module.ModuleGuid))
                     || ((module.GetType() == typeof(TestModuleLeaf)) 
                            && ! classMap.ContainsKey(module.ModuleGuid)))
                missingModules.Add(module);
            }

            return missingModules;
        }

        /// <summary>
        /// Starts from a copy of the module's available variables and removes each key of its data
        /// binding map, leaving the variables that nothing binds.
        /// </summary>
        public static ModuleVarItemList GetUnboundModuleVariables(TestModuleLeaf module)
        {
            var unfoundItems = new ModuleVarItemList();
            
            foreach (var moduleVar in module.AvailableModuleVariables)
                unfoundItems.Add(moduleVar);

            foreach (var data in module.DataBindingMap)
                unfoundItems.Remove(data.Key);
            
            return unfoundItems;
        }

        /// <summary>
        /// Returns a list of all modules defined by module groups
        /// </summary>
        /// <returns>All test modules defined by modules groups</returns>
        public static IList<TestModuleLeaf> GetAllModuleGroupsModules()
        {
            IList<TestModuleLeaf> mgModules = new List<TestModuleLeaf>();

            foreach (var fileName in ModuleGroupTableFileNames)
            {
                var table = GetModuleGroupTable(fileName);

                // Tables that fail to load are skipped, so their modules are missing from the
                // result.
                if (table != null)
                {
                    foreach (var m in table.EntryManager.GetAllTestModules())
                        mgModules.Add(m);
                }
            }

            return mgModules;
        }

        /// <summary>
        /// Loads or reuses every suite and keeps the entries of type T, returned as plain
        /// TestModuleLeaf items.
        /// </summary>
        public static IList<TestModuleLeaf> GetAllTestSuiteModules<T>() where T : TestModuleLeaf
        {
            var modules = new List<TestModuleLeaf>();

            var entries = GetAllTestSuiteEntries<T>(null);

            foreach (var tm in entries){
                if(tm != null){
                modules.Add(tm);
            }}

            return modules;
        }

        /// <summary>
        /// Returns the first entry with this id, in TestSuiteFileNames order, or null. Every suite
        /// is scanned even after a match, because GetAllTestSuiteEntries collects them all.
        /// </summary>
        public static T FindTestSuiteEntry<T>(CaseInsensitiveString id) where T : TestSuiteEntry
        {
            var result = GetAllTestSuiteEntries<T>(id);

            if (result.Count > 0)
                return result[0];

            return null;
        }

        /// <summary>
        /// Counts by enumerating Projects; a null solution gives 0.
        /// </summary>
        public static int GetProjectsCount(Solution solution)
        {
            int projectsCount = 0;
            if (solution != null)
            {
                foreach (var prj in solution.Projects)
                {
                    projectsCount++;
                }
            }
            return projectsCount;
        }

        /// <summary>
        /// Asks the user and, on OK, adds an item from the modulegroups file template in the
        /// application's Templates\Files directory to the project root. Returns the first created
        /// file's name, or null when the user cancels or nothing is created.
        /// </summary>
        public static string AddNewModuleGroupsFileToProject(IProject project)
        {
            var dlgResult = MessageBox.Show(WorkbenchSingleton.MainWin32Window,
                                 "There is no module group file in your project.\nDo you want to add one?",
                                 "Test suite",
                                 MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

            if (dlgResult == DialogResult.OK){

                var dir = project.Directory;

                var newFiles = ProjectUtil.AddNewProjectItems(
                    new FileTemplate(SharpDevelopHelper.GetAlvoViaDir()
                                     + "\\Templates\\Files\\modulegroups.xft"),
                    project, dir);
                if (newFiles.Count > 0)
                    return newFiles[0].FileName;
            }

            return null;
        }

        /// <summary>
        /// Shows a folder-selection dialog with folders only, and no modules or properties. With
        /// displayFolders false, module folders are filtered out instead of the tree being
        /// expanded. The node matching the project browser's selection is preselected. Returns the
        /// chosen node's path, or null on cancel or when no folder node is chosen.
        /// </summary>
        public static string GetDestPathBySelectionDialog(bool displayFolders)
        {
            using (var browserDlg = new TestModuleSelectionDialog()){

                browserDlg.SelectionMode = ModuleBrowserSelectionMode.SelectFolder;
                browserDlg.Text = Resources.SelectDestinationTitle;
                browserDlg.StartPosition = FormStartPosition.CenterParent;

                RefreshTestModuleBrowser(browserDlg.TestModuleBrowser, false, false,
                                         displayFolders, false, false);

                if (displayFolders){
                    browserDlg.TestModuleBrowser.TvTestModuleBrowser.ExpandAll();
                }
                else
                {
                    browserDlg.FilterOutModuleFolders();
                }

                PreselectCorrectProjectNode(browserDlg);

                if (browserDlg.ShowDialog() == DialogResult.OK)
                {
                    var folderNode = browserDlg.CurrentFolderNode;

                    if (folderNode != null){

                        string path = folderNode.FileName;

                        // Project nodes carry the project file as FileName, so a path that is not
                        // an existing directory is cut back to its directory; for example, a
                        // project file in C:\Work\App gives C:\Work\App.
                        if (!Directory.Exists(path))
                            return Path.GetDirectoryName(path);

                        return path;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the first suite, in file order, whose entry manager holds the id, with that entry
        /// selected. Suites are loaded from disk as needed while searching.
        /// </summary>
        public static bool OpenTestSuiteView(CaseInsensitiveString entryId)
        {
            foreach (var fileName in TestSuiteFileNames)
            {
                var ts = GetTestSuiteByFileName(fileName);

                if (ts != null && ts.EntryManager.ContainsKey(entryId))
                {
                    return OpenTestingView(fileName, entryId);
                }
            }

            return false;
        }
        /// <summary>
        /// The file is opened whenever it exists. True is returned only when the resulting view has
        /// a TestingEditorBase and an id was given to select.
        /// </summary>
        public static bool OpenTestingView(string fileName, CaseInsensitiveString id)
        {
            if (fileName != null && File.Exists(fileName))
            {
                var primaryView =
                        FileService.OpenFile(fileName, true);

                var testingEditor = GetTestingEditorByViewContent(primaryView) as TestingEditorBase;

                if (testingEditor != null && id != null)
                {
                    testingEditor.SelectNode(id);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each file is parsed for its module GUID (forced). Files without one are skipped
        /// silently, and every module is inserted at the same insertion point.
        /// </summary>
        public static void AddModuleToGroupEditor(ModuleGroupsEditor moduleGroupsEditor, 
                IList<FileProjectItem> fileItems, ModuleType moduleType, InsertionInfo insertionInfo)
        {
            foreach (var item in fileItems)
            {
                var id = GetModuleGuidByFileName(item.FileName, true);

                if (id != null)
                    AddModuleToGroupEditor(moduleGroupsEditor, item, id, moduleType, insertionInfo);
            }
        }

        public static ModuleBrowserFolderNode GetOrAddModuleFolderNode(IProject project,
                                                                   TestModuleBrowser moduleBrowser)
        {
            return GetOrAddModuleFolderNode(GetOrAddProjectNode(project, moduleBrowser));
        }

        /// <summary>
        /// Walks from an item path to its chain of folder nodes, creating the missing ones. A
        /// directory path is used as is, a file path by its directory. relPath is relative to the
        /// project file's directory. For example, project C:\P\P.proj and item C:\P\A\B\x.cs give
        /// relPath A\B; folders A and B are found or created in that order, and B is returned.
        /// </summary>
        public static ModuleBrowserNode GetOrAddModuleParentFolder(IProject project, 
                    string itemPath, out string relPath,
                    TestModuleBrowser testModuleBrowser, ModuleBrowserNode parent,
                   bool showRootFolders, IDictionary<string, ProjectItem> includeToFolderMap)
        {
            string path;

            if (Directory.Exists(itemPath))
                path = itemPath;
            else
                path = Path.GetDirectoryName(itemPath);

            var rootDir = Path.GetDirectoryName(project.FileName);
            relPath = FileUtility.GetRelativePath(rootDir, path);

            ModuleBrowserNode currentNode = parent;

            // An empty relPath means the item sits in the project root, and the given parent is
            // returned unchanged, which can be null.
            if (relPath != string.Empty)
            {
                // Splits on backslash only, matching the Windows separators that FileUtility
                // returns.
                var folders = relPath.Split('\\');
                var fullPath = string.Empty;

                // The walk starts at the given parent only when it is a folder node. Otherwise it
                // starts at the Modules root folder or the project node, depending on
                // showRootFolders.
                if (currentNode == null || !(currentNode is ModuleBrowserFolderNode))
                    currentNode = GetModuleParentNode(project, testModuleBrowser, showRootFolders);

                if (currentNode != null)
                {
                    foreach (string folder in folders)
                    {
                        fullPath = Path.Combine(fullPath, folder);
                        ModuleBrowserNode folderNode = null;

                        folderNode = TestModuleBrowser.GetExistingNode(currentNode, folder);

                        if (folderNode == null)
                        {
                            CaseInsensitiveString refId = null;
                            string fileName = null;
                            ProjectItem projectItem;

                            // Folders declared as Folder project items use that item's GUID as ref
                            // id and its file name. Other folders fall back to the relative path
                            // as id and to project directory plus relative path as file name.
                            // Matching needs the item's Include to be spelled like the combined
                            // path, for example A\B.
                            if (includeToFolderMap.TryGetValue(fullPath, out projectItem))
                            {
                                refId = (CaseInsensitiveString)projectItem.IdGuid;
                                fileName = projectItem.FileName;
                            }

                            if (refId == null)
                                refId = fullPath;
                            if (fileName == null)
                                fileName = Path.Combine(project.Directory, fullPath);

                            ModuleBrowserFolderNode node = TestModuleBrowser.AddFolderNode(currentNode, folder);
                            node.FileName = fileName;
                            node.RefId = refId;

                            node.Image = closedFolderBitmap;

                            currentNode = node;
                        }
                        else
                        {
                            currentNode = folderNode;
                        }
                    }
                }
            }

            return currentNode;
        }

        /// <summary>
        /// Keys are the Include values of Folder items. With duplicates the last one wins, and a
        /// null project gives an empty map.
        /// </summary>
        public static Dictionary<string, ProjectItem> GetIncludeToFolderMap(IProject project)
        {
            var includeToFolderMap = new Dictionary<string, ProjectItem>();

            if (project != null)
            {
                foreach (var item in project.GetItemsOfType(ItemType.Folder))
                {
                    includeToFolderMap[item.Include] = item;
                }
            }

            return includeToFolderMap;
        }

        /// <summary>
        /// With root folders, the Groups and Modules folders are ensured (Groups is also recorded
        /// in GroupFolderNodes) and Modules is returned. Without them the project node is returned,
        /// which is null for unknown or missing projects.
        /// </summary>
        public static ModuleBrowserNode GetModuleParentNode(IProject project, TestModuleBrowser moduleBrowser, bool showRootFolders)
        {
            if (showRootFolders)
            {
                ModuleBrowserFolderNode gf, mf;
                AddRootFolders(project, moduleBrowser, out gf, out mf);

                return mf;
            }
                
            return GetOrAddProjectNode(project, moduleBrowser);
        }

        /// <summary>
        /// Uses the first test suite file of the startup project, in the order ProjectUtil returns
        /// them, opened or loaded. Returns null without a solution, a startup project or a suite
        /// file, or when loading fails.
        /// </summary>
        public static TestSuite GetStartupTestSuite()
        {
            if (ProjectService.OpenSolution != null)
            {
                var project = ProjectService.OpenSolution.StartupProject;
                
                if (project != null)
                {
                    var tsFPIList = ProjectUtil.GetFileProjectItemsByExtension(
                                                        "." + StringTools.TestSuiteExtension, project);

                    if (tsFPIList.Count > 0)
                    {
                        return GetTestSuiteByFileName(tsFPIList[0].FileName);
                    }
                }
            }

            return null;
        }

        public static string GetStartupTestSuiteId()
        {
            // A fixed "NO_TS" string stands in when there is no startup suite, so callers always
            // get a non-null string.
            return GetStartupTestSuite()?.Id.ToString() ?? "NO_TS";
        }

        public static IEnumerable<TestSuiteRunParameters> GetTestSequence(IProject project)
        {
            // Reads the sequence file when the project contains one; otherwise it yields an empty
            // sequence instead of failing.
            return FindTestSequenceFile(project)
                    .Map(seqFile => TestSequenceUtil.ReadFrom(seqFile.Value))
                    .UnwrapOrElse(() => Enumerable.Empty<TestSuiteRunParameters>());
        }

        public static void UpdateTestSequence(IProject project, IEnumerable<TestSuiteRunParameters> testSuiteRunParameters)
        {
            // Writes to the existing sequence file, or first adds a new one to the project when
            // FindTestSequenceFile finds none.
            var file = FindTestSequenceFile(project).UnwrapOrElse(() => ProjectUtil.AddNewTestSequence(project).ToAbsolute());

            TestSequenceUtil.WriteTo(testSuiteRunParameters, file.Value);
        }

        /// <summary>
        /// Returns the first project item, in item order, with the group table extension (compared
        /// case-sensitively), or null.
        /// </summary>
        public static string GetModuleGroupsFileName(IProject project)
        {
            foreach (var item in project.Items)
            {
                if (Path.GetExtension(item.FileName) == ModuleGroupTable.FileExtensionWithDot)
                    return item.FileName;
            }

            return null;
        }

        /// <summary>
        /// Syncs the group leaves of one suite against every group table (names, paths and
        /// variables), then refreshes its view once without reload.
        /// </summary>
        public static void RefreshTestSuiteModuleGroups(TestSuite testSuite)
        {
            foreach (var moduleGroupTable in ModuleGroupTables)
                RefreshTestSuiteModuleGroups(moduleGroupTable, testSuite, true);

            UpdateTestingView(testSuite, false);
        }

        /// <summary>
        /// Syncs every suite against one table, including variables, and refreshes each suite's
        /// view.
        /// </summary>
        public static void RefreshTestSuitesModuleGroups(ModuleGroupTable moduleGroupTable)
        {
            foreach (var testSuite in TestSuites)
            {
                RefreshTestSuiteModuleGroups(moduleGroupTable, testSuite, true);
                UpdateTestingView(testSuite, false);
            }
        }

        /// <summary>
        /// Syncs names and paths only, without variables, for every table and suite pair. The view
        /// update sits inside the inner loop, so each suite's view is refreshed once per table.
        /// </summary>
        public static void UpdateTestSuiteModuleGroupNames()
        {
            foreach (var moduleGroupTable in ModuleGroupTables)
            {
                foreach (var testSuite in TestSuites)
                {
                    RefreshTestSuiteModuleGroups(moduleGroupTable, testSuite, false);
                    UpdateTestingView(testSuite, false);
                }
            }
        }

        /// <summary>
        /// True for public or internal properties only. Null gives false, and an exception thrown
        /// by the property model is logged and gives false.
        /// </summary>
        public static bool IsValidTypeProperty(IProperty property)
        {
            try
            {
                if (property != null && (property.IsPublic || property.IsInternal))
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                LoggingService.Error("Unexpected error in IsValidTypeProperty" + ex);
                return false;
            }
        }

        #endregion

        #region internal static methods
        /// <summary>
        /// Drops the pending RemoveModulesTask entries whose GUID is in the set. A null set does
        /// nothing, and duplicate GUIDs are harmless because of the HashSet.
        /// </summary>
        public static void RemoveExistingModuleRemoveTasks(IEnumerable<CaseInsensitiveString> moduleGuids)
        {
            if (moduleGuids == null) return;

            var idsToRemove = new HashSet<CaseInsensitiveString>(moduleGuids);
            TaskService.Tasks.OfType<RemoveModulesTask>()
                .Where(t => idsToRemove.Contains(t.ModuleGuid))
                .ForAll(TaskService.Remove);
        }

        /// <summary>
        /// Acts only on files that are not recording or repository code, repositories, or recording
        /// user code. A file without a module GUID yields a null sequence, which
        /// RemoveExistingModuleRemoveTasks ignores.
        /// </summary>
        public static void RemoveExistingModuleRemoveTask(ProjectItem projectItem)
        {
            if (!FpiUtil.IsRecCodeOrRepCodeFpi(projectItem)
                && !FpiUtil.IsRepoFpi(projectItem)
                && !FpiUtil.IsRecUserCodeFpi(projectItem))
            {
                var fileModuleGuid = GetModuleGuidByFileName(projectItem.FileName, false);

                RemoveExistingModuleRemoveTasks(fileModuleGuid?.ToEnumerable());
            }
        }

        /// <summary>
        /// Queues the background refresh unless a GUI build is running, which is checked on the
        /// main thread. Updates that arrive during a build are dropped, not deferred.
        /// </summary>
        public static void RefreshTestingViewsOnDomUpdate()
        {
            // check whether a gui build is running
            if (WorkbenchSingleton.SafeThreadFunction(() => BuildEngine.IsGuiBuildRunning))
            {
                // ignore DOM update when GUI build is running
                return;
            }

            RxModuleBrowser.BackgroundUpdateQueue.EnqueueRefreshTestingViewsJob(RefreshTestingViewsOnDomUpdate);
        }

        /// <summary>
        /// Refreshes the variables of every module in every group of the table, with the table as
        /// owner.
        /// </summary>
        public static void RefreshAvailableModuleVariables(ModuleGroupTable moduleGroupTable)
        {
            foreach (var mg in moduleGroupTable.ModuleGroups){
                foreach (var man in mg.Modules)
                {
                    RefreshAvailableModuleVariables(man, moduleGroupTable);
                }
            }
        }
        /// <summary>
        /// Refreshes every module of the suite, with the suite as owner.
        /// </summary>
        public static void RefreshAvailableModuleVariables(TestSuite testSuite)
        {
            foreach (var tm in testSuite.EntryManager.GetAllTestModules())
            {
                RefreshAvailableModuleVariables(tm, testSuite);
            }
        }
        /// <summary>
        /// Each module is refreshed against its own root, so the modules of one test case may
        /// resolve internal properties against different owners.
        /// </summary>
        public static void RefreshAvailableModuleVariables(TestCaseNode testCaseNode)
        {
            if (testCaseNode != null)
            {
                foreach (var tm in testCaseNode.AllModules)
                {
                    RefreshAvailableModuleVariables(tm, tm.Root);
                }
            }
        }

        /// <summary>
        /// Group leaves take their variables from the shared group variable map. Code modules
        /// rebuild their list from ModuleGuidToPropertiesMap, which is cleared first, so a GUID
        /// absent from the map leaves no variables. Properties also listed as internal are kept
        /// only when the module's file is in the owner's project. For example, an internal property
        /// of a module in project A is hidden from a suite in project B.
        /// </summary>
        public static void RefreshAvailableModuleVariables(TestModuleLeaf module, ITestSuiteEntryRoot owner)
        {
            var mgl = module as ModuleGroupLeaf;
            if (mgl != null){
                RefreshTestSuiteGroupVariables(mgl);
            }
            else if (module != null && module.ModuleGuid != null)
            {
                module.AvailableModuleVariables.Clear();

                IDictionary<CaseInsensitiveString, ModuleVarItemList> guidToModuleVarMap
                                = RxModuleDomVisitor.ModuleGuidToPropertiesMap;

                ModuleVarItemList moduleVarItemList;

                var guidToInternalModuleVarMap = RxModuleDomVisitor.ModuleGuidToInternalProperties;


                if (guidToModuleVarMap.TryGetValue(module.ModuleGuid, out moduleVarItemList))
                {
                    IProject modulePrroject = null;
                    ModuleVarItemList internalPropertems = null;

                    Solution solution = ProjectService.OpenSolution;
                    // The owner's project is looked up only when internal properties exist. If the
                    // owner's file is in no project, modulePrroject stays null and no internal
                    // property is filtered out.
                    if (solution != null && guidToInternalModuleVarMap.TryGetValue(module.ModuleGuid, out internalPropertems))
                    {
                        modulePrroject = ProjectService.OpenSolution.FindProjectContainingFile(owner.FileName);
                    }

                    foreach (var moduleVar in moduleVarItemList)
                    {
                        if (solution != null && modulePrroject != null && internalPropertems != null
                            && (internalPropertems.Contains(moduleVar.Id)))
                        {
                            string moduleFile = GetFileNameByModuleGuid(module.ModuleGuid);
                            // A module whose file cannot be resolved keeps its internal
                            // properties.
                            if (moduleFile != null
                                && ProjectService.OpenSolution.FindProjectContainingFile(moduleFile) != modulePrroject)
                            {
                                continue;
                            }

                        }

                        // The copy carries this leaf's id and name instead of the template's, so
                        // every leaf owns its own items. The Contains check below then skips
                        // duplicates.
                        ModuleVarItem newModuleVar = new ModuleVarItem(
                           moduleVar.Name, moduleVar.Id, module.Id, module.Name,
                           moduleVar.ModulePath, moduleVar.FullModuleName);

                        if (!module.AvailableModuleVariables.Contains(newModuleVar))
                            module.AvailableModuleVariables.Add(newModuleVar);
                    }
                }
            }
        }

        #endregion

        #region internal static methods
        /// <summary>
        /// Delegates to the resolver, which shows its own wait dialog and results.
        /// </summary>
        internal static void FindTestModuleReferences(IEntity iEntity)
        {
            var resolver = new TestModuleDomReferenceResolver(iEntity);
            resolver.FindTestModuleReferences();
        }

        /// <summary>
        /// True when the full class name maps to a module GUID with public or internal properties.
        /// GetModuleVariables returns null for empty lists, so a module without properties gives
        /// false.
        /// </summary>
        internal static bool ContainsModuleVariables(string fullClassName)
        {
            var id = GetModuleGuidByFullClassName(fullClassName);

            if (id == null)
                return false;

            if (GetModuleVariables(id) != null)
                return true;

            return false;
        }

        internal static IEnumerable<IProject> ReturnProjectsContainingClassName(string className)
        {
            var guid = GetModuleGuidByFullClassName(className);
            // Collects the projects of the open solution that contain the module's file, and stays
            // empty without a solution.
            var list = new List<ICSharpCode.SharpDevelop.Project.IProject>();
            var moduleFileName = GetFileNameByModuleGuid(guid);

            if (ProjectService.OpenSolution != null)
            {
                // ReSharper disable once ConditionIsAlwaysTrueOrFalse
                list.AddRange(ProjectService.OpenSolution.ReturnProjectsContainingFile(moduleFileName));
            }

            return list;
        }

        /// <summary>
        /// True as soon as any file declares a module with variables, searching partial class files
        /// as well.
        /// </summary>
        internal static bool ContainsModuleVariables(string[] fileNames)
        {
            foreach (string fileName in fileNames)
            {
                if (GetModuleVariables(fileName) != null)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Linear scan with a case-sensitive string match. Returns the first GUID found in the
        /// map's enumeration order, or null.
        /// </summary>
        internal static CaseInsensitiveString GetModuleGuidByFullClassName(string fullClassName)
        {
            var fullNameMap = RxModuleDomVisitor.ModuleGuidToFullClassNameMap;

            foreach (var fullNameEntry in fullNameMap)
            {
                if (fullNameEntry.Value == fullClassName)
                    return fullNameEntry.Key;
            }

            return null;
        }

        #endregion

        #region private static methods
        /// <summary>
        /// Asks TestSequenceUtil for the sequence file and accepts it only when the project
        /// contains that file, returning its absolute path.
        /// </summary>
        static Opt<AbsoluteFilePath> FindTestSequenceFile(IProject project)
        {
            return TestSequenceUtil.GetFile(project.ToData(),
                @file => Opt.From(project.FindFile(@file.Value)).Map(iprojectItem => iprojectItem.ToAbsolute()));
        }
        static AbsoluteFilePath ToAbsolute(this FileProjectItem i)
        {
            // Converts the item's file name into an absolute file path.
            return FilePath.FromString(i.FileName).ToAbsolute();
        }
        /// <summary>
        /// A view counts as usable when it exists, is not disposed and its control is not being
        /// disposed. A missing or non-Control control counts as valid, because ?. yields null and
        /// null is not equal to true.
        /// </summary>
        private static bool IsViewValid(AbstractViewContent viewContent)
        {
            return (viewContent != null && ! viewContent.IsDisposed 
                    && (viewContent.Control as System.Windows.Forms.Control)? .Disposing != true);
        }

        /// <summary>
        /// Loads the suite and then runs its refresh steps: variables on the main thread, module
        /// names, data bindings on the main thread, then saving or updating the view. Every step
        /// checks the context first, so a cancelled job can leave the suite partly refreshed.
        /// </summary>
        private static void RefreshTestSuite(string testSuiteFileName, BackgroundJobContext context)
        {
            TestSuite testSuite = null;

            BackgroundJobContextCall(() => { testSuite = GetTestSuiteByFileName(testSuiteFileName); }, context);

            if (testSuite != null)
            {
                SafeThreadBackgroundJobContextCall(()=>
                    RefreshAvailableModuleVariables(testSuite), context);

                BackgroundJobContextCall(()=>
                    UpdateTestModuleNames(testSuite), context);

                SafeThreadBackgroundJobContextCall(()=>
                    testSuite.DataBindingManager.RefreshDataBindingsDomContentChanged(),context);

                //save the changes and update the testing editor
                SafeThreadBackgroundJobContextCall(()=>
                    WorkbenchSingleton.SafeThreadCall(UpdateTestingView, testSuite, false), context);
            }
        }
        /// <summary>
        /// Same sequence as RefreshTestSuite for a group table. The group list is read on the main
        /// thread, and then each group's data bindings are refreshed there. The final view update
        /// passes setViewIsDirty true, so clean open group editors take the dirty state.
        /// </summary>
        private static void RefreshModuleGroupTable(string groupTableFileName, BackgroundJobContext context)
        {
            ModuleGroupTable groupTable = null;

            BackgroundJobContextCall( () => { 
                    groupTable = GetModuleGroupTable(groupTableFileName); }, context);

            if (groupTable != null )
            {
                SafeThreadBackgroundJobContextCall(()=>
                    RefreshAvailableModuleVariables(groupTable), context);

                BackgroundJobContextCall(()=>
                    UpdateTestModuleNames(groupTable), context);

                IList<ModuleGroupNode> groups = new List<ModuleGroupNode>(0);

                // The list is read inside a main-thread call and held as a reference; the loop
                // only reads it from the job thread.
                SafeThreadBackgroundJobContextCall(
                    () => groups = groupTable.ModuleGroups,context);

                foreach (var modGroup in groups){

                    var mg = modGroup;

                    SafeThreadBackgroundJobContextCall(
                        ()=>mg.RefreshDataBindingsDomContentChanged(),context);
                }

                //save the changes and update the testing editor
                SafeThreadBackgroundJobContextCall(()=>UpdateTestingView(
                                                groupTable,false,true,false),context);
            }
        }

        /// <summary>
        /// Computes the path shown next to a module, relative to the file fileName. The first
        /// segment of relativePath is the project name. Within one project, a unique class name
        /// shows nothing and an ambiguous one drops the project segment, so Tests\Login becomes
        /// Login. Across projects, a unique name shows only Tests and an ambiguous one keeps
        /// Tests\Login.
        /// </summary>
        private static string GetDisplayedModulePath(CaseInsensitiveString moduleGuid, 
            string relativePath, string fileName)
        {
            var displayedModulePath = relativePath;
            // A null reference file or an empty relative path returns relativePath unchanged.
            if (fileName != null && ! string.IsNullOrEmpty(relativePath))
            {
                string[] folders = relativePath.Split('\\');

                string moduleFilename;
                IProject project = null;
                // The module's project comes from its class's project content when that is an
                // IProject, otherwise from a solution lookup of its file. An unknown GUID leaves
                // it null.
                if (RxModuleDomVisitor.ModuleGuidToFileNameMap.TryGetValue(moduleGuid, out moduleFilename)){

                    IClass moduleClass;

                    if (RxModuleDomVisitor.ModuleGuidToClassMap.TryGetValue(moduleGuid, out moduleClass)
                        && moduleClass.ProjectContent.Project is IProject)
                    {
                        project = (IProject) moduleClass.ProjectContent.Project;
                    }
                    else
                    {
                        project = ProjectService.OpenSolution.FindProjectContainingFile(moduleFilename);
                    }
                }

                bool exists = AmbiguousClassNameExists(moduleGuid);

                // When the reference file differs from the module's file and is not in the
                // module's project, the reference file's own project is used for the comparison.
                var actProject = (moduleFilename != fileName &&
                                    (project == null || 
                                    project.IsFileInProject(fileName) == false))
                                        ? ProjectService.OpenSolution.FindProjectContainingFile(fileName)
                                            : project;
                
                if (project != null && project == actProject)
                {
                    if (exists)
                    {
                        // With one segment the whole path is removed, so an ambiguous module in
                        // the root of its own project shows an empty path. With more segments the
                        // project name and its separator are removed.
                        var length = folders.Length > 1 ? folders[0].Length + 1 : folders[0].Length;

                        displayedModulePath = relativePath.Remove(0, length);
                    }
                    else
                    {
                        displayedModulePath = string.Empty;
                    }
                }
                else
                {
                    if (! exists)
                    {
                        displayedModulePath = folders[0];
                    }
                }
            }
            return displayedModulePath;
        }

        /// <summary>
        /// Starts from the project browser's selection, moves to its nearest directory node, then
        /// climbs until a missing directory or a project node. The GUID of that node selects the
        /// matching node in the dialog, falling back to the current project's node when no GUID is
        /// found.
        /// </summary>
        private static void PreselectCorrectProjectNode(TestModuleSelectionDialog dialog)
        {
            var currentNode = ProjectBrowserPad.Instance.SelectedNode;

            if (currentNode != null)
                currentNode = currentNode as DirectoryNode ?? currentNode.ParentDirectory;

            if (currentNode != null)
            {
                do
                {
                    if (((DirectoryNode)currentNode).FileNodeStatus == FileNodeStatus.Missing
                         || currentNode is ProjectNode)
                    {
                        break;
                    }

                    var nextNode = currentNode.ParentDirectory;
                    currentNode = nextNode;
                } while (currentNode != null);
            }

            var preSelGuid = ProjectUtil.GetGuidByProjectBrowserNode(currentNode);

            if (preSelGuid == null)
                preSelGuid =
                    ProjectUtil.GetGuidByProjectBrowserNode(ProjectBrowserPad.Instance.ProjectBrowserControl.FindProjectNode(ProjectBrowserPad.Instance.CurrentProject));

            if (preSelGuid != null)
            {
                //Expand the testing root node and select the correct node
                dialog.TestModuleBrowser.SelectNode(preSelGuid);
            }
        }

        /// <summary>
        /// True when the module's class name, compared case-insensitively, is shared by more than
        /// one module GUID. GetDisplayedModulePath uses this to keep extra path segments.
        /// </summary>
        private static bool AmbiguousClassNameExists(CaseInsensitiveString moduleGuid)
        {
            string className;
            ICollection<CaseInsensitiveString> guids;
            if (RxModuleDomVisitor.ModuleGuidToClassNameMap.TryGetValue(moduleGuid, out className)
                    && RxModuleDomVisitor.ClassNameToModuleGuidsMap.TryGetValue((CaseInsensitiveString)className, out guids)
                    && guids.Count > 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same two control shapes as GetTestingEditorByViewContent.
        /// </summary>
        private static bool ContainsTestingView(IViewContent viewContent)
        {
            if (viewContent.Control is ITestingEditor)
                return true;

            if (viewContent.Control is RxTestSuite)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the distinct GUIDs of the classes that declare one; classes without a GUID are
        /// skipped.
        /// </summary>
        private static IList<CaseInsensitiveString> FindModuleGuidsByClasses(IList<IClass> classes)
        {
            var guids = new Dictionary<CaseInsensitiveString, object>();

            foreach (var iClass in classes)
            {
                var guid = FindModuleGuidByClass(iClass);

                if (guid != null)
                    guids[guid] = null;
            }

            return new List<CaseInsensitiveString>(guids.Keys);
        }
        /// <summary>
        /// A GUID is taken only from an attribute named TestModuleAttribute with at least one
        /// positional argument, on a class that lists a base type named ITestModule. The first
        /// positional argument is returned, and a non-string argument gives null.
        /// </summary>
        private static CaseInsensitiveString FindModuleGuidByClass(IClass domClass)
        {
            foreach (var attribute in domClass.Attributes)
            {
                string name = CodeGenUtil.GetAttributeName(attribute);

                if (attribute.PositionalArguments != null
                    && attribute.PositionalArguments.Count > 0
                    && name == typeof(TestModuleAttribute).Name
                    && ImplementsITestModule(domClass))
                {
                    return (CaseInsensitiveString)(attribute.PositionalArguments[0] as string);
                }
            }

            return null;
        }

        /// <summary>
        /// Starts with the class's own file and, for partial classes, adds the file of every part.
        /// The HashSet compares ignoring case, so the same path written in different case is listed
        /// once.
        /// </summary>
        private static IList<string> GetPartialClassFileNames(IClass domClass)
        {
            var fileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase){
                domClass.CompilationUnit.FileName
                                                      };

            if (domClass.IsPartial)
            {
                var compoundClass = domClass.GetCompoundClass() as CompoundClass;

                if (compoundClass != null)
                {
                    foreach (var part in compoundClass.Parts)
                    { 
                        string fileName = part.CompilationUnit.FileName;

                        if (!fileNames.Contains(fileName))
                            fileNames.Add(fileName);
                    }
                }
            }

            return new List<string>(fileNames);
        }

        /// <summary>
        /// Checks only the directly listed base types, by simple name, so an interface inherited
        /// through a base class is not detected.
        /// </summary>
        public static bool ImplementsITestModule(IClass classContent)
        {
            foreach (var baseType in classContent.BaseTypes)
            {
                if (baseType.Name == typeof (ITestModule).Name)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same recorder-code redirect as GetModuleViewFileName, for an item that is already
        /// resolved.
        /// </summary>
        private static string GetModuleMainFileName(FileProjectItem fpi)
        {
            if (fpi.HasMetadata("RecorderCode") && RecorderUtil.IsRecordingFile(fpi.DependentUpon))
            {
                return Path.Combine(Path.GetDirectoryName(fpi.FileName),
                    fpi.DependentUpon);
            }
            return fpi.FileName;
        }

        /// <summary>
        /// Returns an IClass for the given module guid
        /// </summary>
        private static IClass GetModuleClassByGuid(CaseInsensitiveString guid)
        {
            IClass classRef = null;

            // Tries the visitor's class map first. On a miss it scans every attribute of every
            // parsed class in all project contents. It does not stop at a match, so the last class
            // with this GUID and a compilation unit wins.
            if (guid != null && !RxModuleDomVisitor.ModuleGuidToClassMap.TryGetValue(guid, out classRef))
            {
                foreach (var projectContent in ParserService.AllProjectContents)
                {
                    foreach (var iClass in projectContent.Classes)
                    {
                        foreach (var attribute in iClass.Attributes)
                        {
                            if (CodeGenUtil.GetAttributeName(attribute) == typeof (TestModuleAttribute).Name
                                && attribute.PositionalArguments != null
                                && attribute.PositionalArguments.Count > 0
                                && (attribute.PositionalArguments[0] as string).ToCaseInsensitiveString() == guid)
                            {
                                if (iClass.CompilationUnit != null)
                                {
                                    classRef = iClass;
                                }
                            }
                        }
                    }
                }
            }

            return classRef;
        }
        private static IList<CaseInsensitiveString> GetModuleGuidsByFileName
                (string fileName, bool forceParseFile, bool searchPartialClasses)
        {
            return GetModuleGuidsByFileName(fileName, forceParseFile, searchPartialClasses, false);
        }
        /// <summary>
        /// Recording files, whose extension is compared ignoring case, give at most one GUID read
        /// from the record table's id attribute. Other files use the parser's information, fetched
        /// on the main thread when called from another thread. No parse information gives an empty
        /// list.
        /// </summary>
        private static IList<CaseInsensitiveString> GetModuleGuidsByFileName
            (string fileName, bool forceParseFile, bool searchPartialClasses, bool stopOnFirstFind)
        {
            IList<CaseInsensitiveString> guids = new List<CaseInsensitiveString>();

            // ReSharper disable once StringLiteralTypo -> extension
            string ext = System.IO.Path.GetExtension(fileName);
            if (("." + FileExtensions.RecordingExtension).Equals(ext, StringComparison.OrdinalIgnoreCase))
            {
                var guid =
                    XmlTools.PreviewXmlAttribute(fileName,
                       new PreviewXmlData(XmlNodeNames.RecordTable.RecordTableDoc, "id"));

                if (guid != null)
                    guids.Add(guid);
            }
            else
            {
                ParseInformation parseInformation = null;
                if (WorkbenchSingleton.InvokeRequired)
                {
                    parseInformation = WorkbenchSingleton.SafeThreadFunction(ParserService.GetParseInformation, fileName);
                }
                else
                {
                    parseInformation = ParserService.GetParseInformation(fileName);
                }
                if (parseInformation != null)
                    return GetModuleGuids(parseInformation.CompilationUnit, forceParseFile, searchPartialClasses, stopOnFirstFind);
            }

            return guids;
        }

        /// <summary>
        /// A null id collects every entry of type T; otherwise only entries whose Id equals it.
        /// Every suite is loaded or reused on each call.
        /// </summary>
        private static IList<T> GetAllTestSuiteEntries<T>(CaseInsensitiveString id) where T : TestSuiteEntry
        {
            var entries = new List<T>();

            foreach (var fileName in TestSuiteFileNames)
            {
                var ts = GetTestSuiteByFileName(fileName);

                if (ts != null)
                {
                    foreach (var te in ts.GetAllTestSuiteEntries())
                    {
                        var tmp = te as T;

                        if (tmp != null)
                        {
                            if (id == null || te.Id == id)
                                entries.Add(tmp);
                        }
                    }
                }
            }

            return entries;
        }

        /// <summary>
        /// Throws for a null module. The file is resolved behind a wait dialog: first by GUID, then
        /// redirected to the recording when it is recorder code. Returns true only when a file was
        /// found and the workbench opened a view for it.
        /// </summary>
        private static bool OpenTestModuleView(TestModuleLeaf module)
        {
            if (module == null)
                throw new ArgumentNullException("module");

            string fileName;

            using (AsynchronousWaitDialog dlg = AsynchronousWaitDialog.ShowWaitDialog(
                                                    Resources.SearchingForModuleText))
            {
                fileName = GetFileNameByModuleGuid(module.ModuleGuid);

                var fpi = ProjectService.FindFile(fileName);

                if (fpi != null)
                {
                    fileName = GetModuleMainFileName(fpi);
                }
            }

            //open the module's view
            if (fileName != null && FileService.OpenFile(fileName,true) != null)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Opens the first table, in file order, that holds the group id, with the group selected.
        /// </summary>
        private static bool OpenModuleGroupView(CaseInsensitiveString moduleGroupId)
        {
            foreach (var fileName in ModuleGroupTableFileNames)
            {
                var table = GetModuleGroupTable(fileName);

                if (table != null && table.EntryManager.ContainsKey(moduleGroupId))
                {
                    return OpenTestingView(fileName, moduleGroupId);
                }
            }

            return false;
        }

        /// <summary>
        /// Searches suites and then group tables, appending every match to foundRefs, so earlier
        /// entries in the list are kept.
        /// </summary>
        private static void FindNonCodeTestModuleReferences(HashSet<CaseInsensitiveString> targetIds, 
            List<SearchResultMatch> foundRefs, AsynchronousWaitDialog monitor)
        {
            if (targetIds != null && !string.IsNullOrEmpty(targetIds.ToString()))
            {
                AddTestSuiteMatchResults(targetIds, foundRefs, monitor);
                AddGroupTableMatchResults(targetIds, foundRefs, monitor);
            }
        }

        /// <summary>
        /// The match position is the entry's index in EntryManager.Values. Module leaves match by
        /// ModuleGuid and other entries by their own id, so group nodes are found by group id.
        /// Cancellation is checked once per file.
        /// </summary>
        private static void AddGroupTableMatchResults(HashSet<CaseInsensitiveString> targetIds, List<SearchResultMatch> foundRefs, AsynchronousWaitDialog monitor)
        {
            foreach (var fileName in ModuleGroupTableFileNames)
            {
                if (monitor.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                var moduleGroupTable = GetModuleGroupTable(fileName);

                if (moduleGroupTable != null)
                {
                    var entries = new List<TestSuiteEntry>(moduleGroupTable.EntryManager.Values); 

                    for (var i=0; i<entries.Count; i++)
                    {
                        var entry = entries[i];
                        var id = entry is TestModuleLeaf ? ((TestModuleLeaf)entry).ModuleGuid : entry.Id;

                        if (targetIds.Contains(id))
                        {
                            AddMatchResult(foundRefs, fileName, i, entry);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only module leaves are considered. They match by ModuleGuid or by their own Id, so a
        /// group leaf is found through the group id held in its ModuleGuid.
        /// </summary>
        private static void AddTestSuiteMatchResults(HashSet<CaseInsensitiveString> targetIds, 
            List<SearchResultMatch> foundRefs, AsynchronousWaitDialog monitor)
        {
            foreach (var fileName in TestSuiteFileNames)
            {
                if (monitor.CancellationToken.IsCancellationRequested)
                {
                    return;
                }

                var testSuite = GetTestSuiteByFileName(fileName);
                if (testSuite != null)
                {
                    var entries = testSuite.GetAllTestSuiteEntries();

                    for (var i = 0; i < entries.Count; i++)
                    {
                        var entry = entries[i] as TestModuleLeaf;

                        if (entry != null && (targetIds.Contains(entry.ModuleGuid) ||
                                              (targetIds.Contains(entry.Id))))
                        {
                            AddMatchResult(foundRefs, fileName, i, entry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a dotted name from the entry's ancestors, stopping before the root's own entry.
        /// For example, Login under Case1 under the suite gives Case1.Login.
        /// </summary>
        private static void AddMatchResult(List<SearchResultMatch> matchResults, 
                string fileName, int i, TestSuiteEntry entry)
        {
            var name = entry.Name;

            for (var parent = entry.Parent; parent != null && parent.Root.TestSuiteEntry != parent;  parent = parent.Parent)
            {
                name = String.Format("{0}.{1}", parent.Name, name);
            }

            SharpDevelopHelper.AddMatchResult(matchResults, name, i, fileName);
        }

        /// <summary>
        /// Runs on the main thread inside a job step. A project's groups are shown only when its
        /// table has groups, or when the browser already has module nodes for it. It then ensures
        /// the root folders, syncs module names, adds the group nodes and rebuilds their module
        /// nodes. With updateVariables it adds property nodes and records the variables.
        /// </summary>
        private static void RefreshModuleGroupsInternal(TestModuleBrowser moduleBrowser, IProject project,
            ModuleGroupTable moduleGroupTable, bool updateVariables)
        {
            if (moduleGroupTable == null || project == null)
                return;

            //Show (also existing) Modulegroups only if there are groups or if the node exists
            if (moduleGroupTable.ModuleGroups.Count > 0
                ||  TestModuleBrowser.ContainsModuleNode(
                        TestModuleBrowser.GetExistingNodeByGuid(
                            moduleBrowser.RootNode, (CaseInsensitiveString)project.IdGuid) as ModuleBrowserProjectNode))
            {
                ModuleBrowserFolderNode groupFolderNode, moduleFolderNode;
                AddRootFolders(project, moduleBrowser,out groupFolderNode, out moduleFolderNode);

                //Safety check - if something went wrong - skip this project
                if (groupFolderNode == null)
                    return;

                //Update the module guid to module names maps and update the module names
                //in the current module group table 
                UpdateTestModuleNames(moduleGroupTable);

                //Add all module group nodes to the module browser
                moduleBrowser.AddModuleGroups(groupFolderNode, moduleGroupTable.Children);

                //Iterate over all test modules nodes in our test module browser and
                //correct the module paths displayed by its parents
                foreach (var ct in ModuleBrowserNode.GetDescendantNodesGetType<ModuleBrowserModuleNode>(groupFolderNode))
                {
                    // Each module node under the Groups folder is replaced at the same index by a
                    // newly created node. The new node takes its file name by GUID, the class
                    // documentation summary and a recomputed displayed path.
                    var parent = (ModuleBrowserNode) ct.Parent;

                    if (parent != null)
                    {
                        var index = ct.Index;

                        //Remove the module node and create a new one
                        //(use the new id based path in this new instance)

                        parent.RemoveNode(ct, false, false);

                        Addins.ModuleNodeStudio newNode = CreateModuleNodeStudio(
                            ct.Text,ct.RefId,ct.FileName,ct.ModuleType,null);

                        newNode.FileName = GetFileNameByModuleGuid(ct.RefId);

                        string summaryLine;
                        if (RxModuleDomVisitor.ModuleGuidToDocSummaryMap.TryGetValue(ct.RefId, out summaryLine))
                            newNode.Description = summaryLine;
                        UpdateGroupModulePath(newNode);
                        
                        parent.InsertNode(newNode, index, false);
                    }
                }

                //Iterate over all module group nodes and check for property nodes
                //refill the property nodes if necessary
                foreach (var mg in groupFolderNode.GetDescendants().OfType<ModuleBrowserGroupNode>())
                {
                    TestSuiteEntry entry;
                    // Property nodes and map entries are written only for groups found in this
                    // table's EntryManager.
                    if (updateVariables && moduleGroupTable.EntryManager.TryGetValue(mg.RefId, out entry))
                    {
                        var moduleGroupNode = entry as ModuleGroupNode;
                        if (moduleGroupNode != null) {
                            var moduleGroupVarList = new List<ModuleGroupVariable>();
                            foreach (var data in moduleGroupNode.ModuleGroupVariableBindings)
                            {
                                moduleGroupVarList.Add(data.Key);

                                var propNode = TestModuleBrowser.AddProperty(
                                    mg, data.Key.Name.ToString(), data.Key.Id);

                                propNode.Image = SharpDevelopHelper.PropertiesIcon;
                                propNode.FileName = moduleGroupTable.FileName;
                            }

                            // Stored even when the list is empty, which is what makes
                            // GetMissingModules treat the group as present.
                            AvailableModuleGroupVariables[moduleGroupNode.Id] = moduleGroupVarList;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the file name without extension as the module name and an empty displayed path,
        /// unlike the drop path, which prefers the class name.
        /// </summary>
        private static void AddModuleToGroupEditor(ModuleGroupsEditor moduleGroupsEditor, 
                FileProjectItem fileProjectItem, CaseInsensitiveString id, ModuleType type,
                InsertionInfo insertionInfo)
        {
            var name = Path.GetFileNameWithoutExtension(fileProjectItem.FileName);

            TestModuleLeaf module = new TestModuleLeaf
            {
                NameInternal = name,
                DisplayedModulePath = string.Empty,
                ModuleGuid = id,
                Type = type
            };
            
            moduleGroupsEditor.InsertNode(insertionInfo, module, true);
        }

        /// <summary>
        /// Ensures the folder chain of every non-link file item under the Modules folder or the
        /// project node. Linked items are skipped.
        /// </summary>
        private static void AddFolderNodes(IProject project, TestModuleBrowser moduleBrowser,
                                            bool showRootFolders)
        {
            ModuleBrowserNode projectNode;

            if (showRootFolders)
            {
                projectNode = GetOrAddModuleFolderNode(project, moduleBrowser);
            }
            else
            {
                projectNode = GetOrAddProjectNode(project, moduleBrowser);
            }

            var includeToFolderMap = GetIncludeToFolderMap(project);

            if (projectNode != null)
            {
                foreach (var item in project.Items)
                {
                    var fileProjectItem = item as FileProjectItem;
                    if (fileProjectItem != null)
                    {
                        if (!fileProjectItem.IsLink)
                        {
                            string relPath;
                            GetOrAddModuleParentFolder(project, item.FileName, out relPath,
                                                            moduleBrowser, projectNode, showRootFolders, includeToFolderMap);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for unknown or missing projects. An existing node is found by project GUID
        /// and reused, so repeated calls do not duplicate projects.
        /// </summary>
        private static ModuleBrowserProjectNode GetOrAddProjectNode(IProject project, TestModuleBrowser moduleBrowser)
        {
            if (project is UnknownProject ||
                    project is MissingProject)
            {
                return null;
            }

            var projectNode = (ModuleBrowserProjectNode)
                    TestModuleBrowser.GetExistingNodeByGuid(moduleBrowser.RootNode, (CaseInsensitiveString)project.IdGuid);

            if (projectNode == null)
            {
                projectNode = moduleBrowser.AddProjectNode(project.Name, project.IdGuid);
                projectNode.RefId = (CaseInsensitiveString)project.IdGuid;
                projectNode.FileName = project.FileName;
                projectNode.Image = ProjectUtil.GetProjectIcon(project);
            }

            return projectNode;
        }

        /// <summary>
        /// Finds or creates the Groups folder by name under the project node and tags a new one
        /// with the group folder GUID. The result is appended to GroupFolderNodes on every call,
        /// whether or not the folder was just created.
        /// </summary>
        private static ModuleBrowserFolderNode GetOrAddGroupFolderNode(IProject project, TestModuleBrowser moduleBrowser,
                                        out ModuleBrowserProjectNode projectNode)
        {
            ModuleBrowserFolderNode groupFolderNode = null;

            projectNode = GetOrAddProjectNode(project, moduleBrowser);

            if (projectNode != null)
            {
                groupFolderNode = (ModuleBrowserFolderNode)
                        TestModuleBrowser.GetExistingNode(projectNode, "Groups");

                if (groupFolderNode == null)
                {
                    groupFolderNode = TestModuleBrowser.AddFolderNode(projectNode, "Groups");
                    groupFolderNode.RefId = TestModuleBrowser.ModuleGroupFolderGuid;
                }
            }

            moduleBrowser.GroupFolderNodes.Add(groupFolderNode);

            return groupFolderNode;
        }

        private static void AddRootFolders(IProject project, TestModuleBrowser moduleBrowser,
                                            out ModuleBrowserFolderNode groupFolderNode, out ModuleBrowserFolderNode moduleFolderNode)
        {
            ModuleBrowserProjectNode projectNode;
            groupFolderNode = GetOrAddGroupFolderNode(project, moduleBrowser, out projectNode);

            moduleFolderNode = GetOrAddModuleFolderNode(projectNode);
        }

        /// <summary>
        /// Finds or creates the Modules folder by name and tags a new one with the module folder
        /// GUID.
        /// </summary>
        private static ModuleBrowserFolderNode GetOrAddModuleFolderNode(ModuleBrowserProjectNode projectNode)
        {
            ModuleBrowserFolderNode moduleFolderNode =
                (ModuleBrowserFolderNode)TestModuleBrowser.GetExistingNode(projectNode, "Modules");

            if (moduleFolderNode == null)
            {
                moduleFolderNode = TestModuleBrowser.AddFolderNode(projectNode, "Modules");
                moduleFolderNode.RefId = TestModuleBrowser.ModuleFolderGuid;
            }

            return moduleFolderNode;
        }

        /// <summary>
        /// Clears the leaf's variables and refills them from the shared map by group id. Each
        /// variable takes the leaf's id and name, with the displayed path in the full-module-name
        /// slot; then UpdateModuleVariableName runs. A group without an entry ends with no
        /// variables.
        /// </summary>
        private static void RefreshTestSuiteGroupVariables(ModuleGroupLeaf moduleGroupLeaf)
        {
            moduleGroupLeaf.AvailableModuleVariables.Clear();
            List<ModuleGroupVariable> modGroupVars;

            if (AvailableModuleGroupVariables.TryGetValue(moduleGroupLeaf.ModuleGuid, 
                        out modGroupVars))
            {
                var variables = new ModuleVarItemList();

                foreach (var data in modGroupVars)
                {
                    var moduleGroupVar = 
                            new ModuleVarItem(data.Name, (CaseInsensitiveString)data.Id.ToString(),
                            moduleGroupLeaf.Id, moduleGroupLeaf.Name, data.ModulePath, moduleGroupLeaf.DisplayedModulePath);

                    variables.Add(moduleGroupVar);
                }

                moduleGroupLeaf.AvailableModuleVariables.AddRange(variables);
                moduleGroupLeaf.UpdateModuleVariableName();
            }
        }

        /// <summary>
        /// For group leaves found in this table, the name is synced (marking the suite dirty on
        /// change). The displayed path becomes the table's project name when table and suite are in
        /// different projects, otherwise empty. Variables are refreshed for every group leaf when
        /// requested, since their source is the shared map, not this table.
        /// </summary>
        private static void RefreshTestSuiteModuleGroups(ModuleGroupTable moduleGroupTable, TestSuite testSuite,
            bool updateGroupVeriables)
        {
            foreach (var tm in testSuite.EntryManager.GetAllTestModules())
            {
                var moduleGroupLeaf = tm as ModuleGroupLeaf;
                if (moduleGroupLeaf == null)
                    continue;

                TestSuiteEntry moduleGroup;

                if (moduleGroupTable.EntryManager.TryGetValue(moduleGroupLeaf.ModuleGuid, out moduleGroup))
                {
                    if (moduleGroupLeaf.Name != moduleGroup.Name)
                    {
                        moduleGroupLeaf.Name = moduleGroup.Name;
                        testSuite.HasDirtyModules = true;
                    }

                    var solution = ProjectService.OpenSolution;

                    if (solution != null)
                    {
                        var groupTableProject = solution.FindProjectContainingFile(moduleGroupTable.FileName);
                        var testSuiteProject = solution.FindProjectContainingFile(testSuite.FileName);

                        if (groupTableProject != null && testSuiteProject != null
                            && groupTableProject != testSuiteProject)
                        {
                            moduleGroupLeaf.DisplayedModulePath = groupTableProject.Name;
                        }
                        else
                        {
                            moduleGroupLeaf.DisplayedModulePath = string.Empty;
                        }
                    }
                }

                if (updateGroupVeriables)
                    RefreshTestSuiteGroupVariables(moduleGroupLeaf);
            }
        }

        /// <summary>
        /// Returns the variables of the first GUID in the file, including partial class files, that
        /// has any; null when none does.
        /// </summary>
        private static ModuleVarItemList GetModuleVariables(string fileName)
        {
            ModuleVarItemList moduleVariables = new ModuleVarItemList();

            foreach (var id in GetModuleGuidsByFileName(fileName, false, true))
            {
                if ((moduleVariables = GetModuleVariables(id)) != null)
                    return moduleVariables;
            }

            return null;
        }

        /// <summary>
        /// Prefers the public properties map and falls back to the internal one when that entry is
        /// missing or empty. Returns null rather than an empty list.
        /// </summary>
        private static ModuleVarItemList GetModuleVariables(CaseInsensitiveString moduleGuid)
        {
            ModuleVarItemList moduleVarItemList = new ModuleVarItemList();

            if (! RxModuleDomVisitor.ModuleGuidToPropertiesMap
                    .TryGetValue(moduleGuid, out moduleVarItemList) 
                    || moduleVarItemList.Count < 1)
            {
                if (! RxModuleDomVisitor.ModuleGuidToInternalProperties
                        .TryGetValue(moduleGuid, out moduleVarItemList)
                     || moduleVarItemList.Count < 1)
                    return null;
            }

            return moduleVarItemList;
        }

        /// <summary>
        /// Runs the step on the calling thread unless the context is cancelled.
        /// </summary>
        private static void BackgroundJobContextCall(Action method, BackgroundJobContext context)
        {
            if (!BackgroundJobContext.IsCanceled(context))
                method();
        }

        private static void SafeThreadBackgroundJobContextCall(Action method, BackgroundJobContext context)
        {
            // Runs the step on the main thread unless the context is cancelled.
            if (!BackgroundJobContext.IsCanceled(context))
                WorkbenchSingleton.SafeThreadCall(method);
        }


        /// <summary>
        /// Finds the uses of a code entity and widens them to the suites, group tables and
        /// recordings that use the affected modules. The constructor picks the mode: a member with
        /// a repository entry id is searched as a repository item, anything else as plain code. The
        /// fields carry results between the find, process and show steps of one
        /// FindTestModuleReferences run.
        /// </summary>
        private class TestModuleDomReferenceResolver
        {
            private readonly IEntity iEntity;
            private readonly IMember repoMember;

            /// <summary>
            /// Set only in repository mode when the entry is found. ProcessCodeReferences passes it
            /// to the recorder search to narrow that search to the entry.
            /// </summary>
            private RepoEntrySelectionInfo info;
            
            private Guid repoEntryId;
            
            private readonly List<SearchResultMatch> codeMatchResults 
                                = new List<SearchResultMatch>();
            
            private readonly List<SearchResultMatch> matchResults 
                                = new List<SearchResultMatch>();
            
            /// <summary>
            /// Maps user-code methods to a reference, for the recorder search to match recorded
            /// actions that call them.
            /// </summary>
            private readonly Dictionary<IMember, Reference> memberLookup 
                                = new Dictionary<IMember, Reference>();
            
            /// <summary>
            /// Holds the location of the repository entry itself, merged into the results after the
            /// non-code matches.
            /// </summary>
            private readonly List<SearchResultMatch> repoMemberMatchResults 
                                = new List<SearchResultMatch>();
            
            private List<Reference> codeRefs = new List<Reference>();
            
            public TestModuleDomReferenceResolver(IEntity iEntity)
            {
                this.iEntity = iEntity;

                // Only an IMember with a repository entry id sets repoMember. Otherwise repoMember
                // stays null and the plain code search is used.
                if (RepositoryCodeDomUtil.TryGetRepoEntryId(iEntity as IMember, out repoEntryId))
                    repoMember = iEntity as IMember;
            }

            /// <summary>
            /// A null entity does nothing. Otherwise references are found, processed and shown
            /// inside one cancellable wait dialog, and cancelled runs show no results.
            /// </summary>
            internal void FindTestModuleReferences()
            {
                if (iEntity != null)
                {
                    using (AsynchronousWaitDialog monitor
                            = AsynchronousWaitDialog.ShowWaitDialog("${res:SharpDevelop.Refactoring.FindReferences}", true))
                    {
                        if (repoMember != null)
                        {
                            FindRepositoryReferences(monitor);
                        }
                        else
                        {
                            FindCodeReferences(monitor);
                        }

                        ProcessCodeReferences(monitor);
                        
                        //finally display the results:
                        ShowResults(monitor);
                    }
                }
            }
            
            /// <summary>
            /// Keeps the first class seen per module GUID and ignores classes without one.
            /// </summary>
            private static void AddModule(Dictionary<CaseInsensitiveString, IClass> mods, IClass targetClass)
            {
                var id = FindModuleGuidByClass(targetClass);

                if (id != null && !mods.ContainsKey(id))
                    mods[id] = targetClass;
            }
            
            private void FindCodeReferences(AsynchronousWaitDialog monitor)
            {
                codeRefs = CodeGenUtil.FindCodeReferences(iEntity, monitor);
            }

            private void ShowResults(AsynchronousWaitDialog monitor)
            {
                if (!monitor.CancellationToken.IsCancellationRequested)
                    SharpDevelopHelper.ShowSearchResults(matchResults, iEntity.FullyQualifiedName);
            }

            /// <summary>
            /// Each reference registers its calling class as a module. When it resolves to a
            /// user-code method, the declaring class is registered too. References outside
            /// recording or repository code become code matches.
            /// </summary>
            private void ProcessCodeReferences(AsynchronousWaitDialog monitor)
            {
                if (! monitor.CancellationToken.IsCancellationRequested)
                {
                    var classesLookup = new Dictionary<CaseInsensitiveString, IClass>();

                    foreach (var reference in codeRefs)
                    {
                        if (monitor.CancellationToken.IsCancellationRequested)
                            break;

                        var iClass = reference.ResolveResult.CallingClass.GetCompoundClass();

                        // new UserCode ids will not be in the list.
                        AddModule(classesLookup, iClass);
                        
                        if (!FpiUtil.IsRecCodeOrRepCodeFpi(
                                    ProjectService.FindFile(reference.FileName)))
                        {
                            SharpDevelopHelper.AddMatchResult(reference, codeMatchResults);
                        }

                        if (CodeGenUtil.IsValidUserCodeMethod(
                                reference.ResolveResult.CallingMember as IMethod))
                        {
                            memberLookup[reference.ResolveResult.CallingMember] = reference;
                        }

                        var resRes = reference.ResolveResult as MemberResolveResult;
                        if (resRes != null && CodeGenUtil.IsValidUserCodeMethod(
                                resRes.ResolvedMember as IMethod))
                        {
                            memberLookup[resRes.ResolvedMember] = reference;
                            AddModule(classesLookup, resRes.ResolvedMember.DeclaringType.GetCompoundClass());
                        }
                    }

                    // With modules found, suite and group table matches go in first, then recorder
                    // references per module, then the repository and code matches.
                    if (classesLookup.Count > 0)
                    {
                        RxTestingUtil.FindNonCodeTestModuleReferences(
                            new HashSet<CaseInsensitiveString>(classesLookup.Keys), matchResults, monitor);

                        foreach (KeyValuePair<CaseInsensitiveString, IClass> item in classesLookup)
                        {
                            if (monitor.CancellationToken.IsCancellationRequested)
                                break;

                            FileProjectItem recorderUserCodeFpi =
                                RecorderUtil.GetAssociatedRecordingFpi(item.Value, item.Value.FullyQualifiedName);

                            if (recorderUserCodeFpi != null)
                            {
                                if (info != null)
                                    RecorderUtil.FindRecorderReferences(info, memberLookup, matchResults,
                                                                            recorderUserCodeFpi.FileName);
                                else
                                    RecorderUtil.FindRecorderReferences(memberLookup, matchResults,
                                                                            recorderUserCodeFpi.FileName);
                            }
                        }

                        var results = new List<SearchResultMatch>();
                        results.AddRange(repoMemberMatchResults);
                        results.AddRange(codeMatchResults);

                        // Matches are deduplicated by their string form, keeping the first of each
                        // group.
                        matchResults.AddRange(
                            results
                                .GroupBy(x => x.ToString()) //make them unique
                                .Select(y => y.FirstOrDefault())
                            );
                    }
                }
            }

            /// <summary>
            /// Finds the document that the member's generated code depends on. It may be a
            /// repository, or a recording whose embedded repository is used. The entry is looked up
            /// by id, falling back to a lookup by image id. Then the repository code files
            /// depending on that same document are searched for references to the entry.
            /// </summary>
            private void FindRepositoryReferences(AsynchronousWaitDialog monitor)
            {
                if (repoEntryId != Guid.Empty)
                {
                    //First, load the repo instance...
                    var fpi = (FileProjectItem) ProjectService.FindFile(repoMember.DeclaringType.CompilationUnit.FileName);

                    FileProjectItem repoFpi = null;
                    ElementRepository repo = null;

                    repoFpi = (FileProjectItem)ProjectService.FindFileByID(fpi.DependentUponID);

                    if (repoFpi != null)
                    {
                        if (repoFpi.IsRepository)
                            repo = RepositoryUtil.GetOrOpenRepository(repoFpi.FileName);
                        else if (repoFpi.IsRecording)
                        {
                            RecordTable table = RecorderUtil.GetOrOpenRecordTable(repoFpi.FileName);

                            if (table != null)
                                repo = table.Repository;
                        }
                    }

                    if (repo != null)
                    {
                        var entry = repo[repoEntryId];
                        string imageId = null;

                        if (entry == null)
                            entry = repo.GetEntryByImageId(repoEntryId.ToString(), out imageId);

                        // When the entry was found through its image id, the id string is passed
                        // on as well; otherwise null.
                        if (entry != null)
                            info = new RepoEntrySelectionInfo(entry, imageId,
                                                              imageId != null
                                                                  ? repoEntryId.ToString()
                                                                  : null);
                    }

                    if (info != null)
                    {
                        //now we search in all Recording-Repository-Usercode-Files 
                        var repoCodeFiles = new List<string>();

                        foreach (var prop in FpiUtil.FindAllRepoCodeFpis())
                        {
                            // Only repository code files whose dependent document is the same
                            // repository file are searched.
                            var propDependentUpon = (FileProjectItem) ProjectService.FindFileByID(prop.DependentUponID);

                            if (propDependentUpon != null && propDependentUpon.FileName == repoFpi.FileName)
                                repoCodeFiles.Add(prop.FileName);
                        }

                        //add reference for repomemberCode
                        if (!info.Entry.Owner.IsInternal)
                        {
                            // The entry's own location is added unless its repository is internal,
                            // using the entry's index in AllEntries as the position.
                            SharpDevelopHelper.AddMatchResult(repoMemberMatchResults,
                                                              info.DisplayName, info.Entry.Owner.AllEntries.IndexOf(info.Entry),
                                                              info.Entry.Owner.FileName);
                        }

                        // ReSharper disable once PossibleMultipleEnumeration
                        codeRefs = RepositoryCodeDomUtil.FindReferencesForEntry(
                            info, RepositoryCodeDomUtil.SearchMode.AllReferencingCode, repoCodeFiles, monitor);
                    }
                }
            }
        }
    
        #endregion
    }
}
