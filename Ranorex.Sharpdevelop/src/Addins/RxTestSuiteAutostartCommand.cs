/*
 * Connects Ranorex test suite behaviour to the SharpDevelop workbench through a chain of event
 * subscriptions. Run waits for the workbench. The workbench-created handler attaches the view,
 * file and solution-lifecycle handlers. Each solution init then attaches the per-solution project
 * and file handlers, which UnregisterEvents detaches on solution closing and before each
 * re-attach. The handlers keep test suites consistent with their projects: they queue remove tasks
 * for deleted or missing modules, rewrite relative data connector and report template paths after
 * error-free builds, keep run configurations in step with renamed or removed suite files, and give
 * copied test modules a fresh GUID. The static TestSuite.WorkingDirectory is shared state: it
 * follows the active suite editor and is swapped temporarily while paths are rewritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Project.Commands;
using Ranorex.Common.Extensions;
using Ranorex.Controls;
using Ranorex.Core;
using Ranorex.Core.Config;
using Ranorex.Core.Data;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Domain;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins {
	public class RxTestSuiteAutostartCommand : AbstractCommand {
		public override void Run() {
			// Only the workbench events are used here, because the view and solution handlers can
			// only be attached once a workbench exists.
			WorkbenchSingleton.WorkbenchCreated += WorkbenchSingleton_WorkbenchCreated;
			WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;
		}

		/// <summary>
		/// Queues one remove task per module that RxTestingUtil reports as missing. The warnings
		/// pad is shown only when at least one was found, so an empty result leaves the UI alone.
		/// </summary>
		internal static void AddTestModuleTasks(IList<TestModuleLeaf> testModules) {
			var missingModules = RxTestingUtil.GetMissingModules(testModules);
			foreach (var module in missingModules) {
				RemoveModulesTask.AddToTaskService(RxTestSuiteModuleRemoveTask.Create(module.ModuleGuid, module.DisplayName, module.Root.FileName));
			}
			
			if (missingModules.Count > 0) {
				RxTestingUtil.ShowWarningsPad();
			}
		}

		internal static void RefreshReferencedAssemblies(IProject project) {
			// The local function defers the project lookup until the guard below has confirmed
			// that a solution is open.
			IList<FileProjectItem> GetTsProjectItems() {
				return ProjectUtil.GetFileProjectItemsByExtension("." + FileExtensions.TestSuiteExtension, project);
			}
			
            // Nothing happens for a null project, a project outside any solution, or when no
            // solution is open.
            if (project?.ParentSolution == null || ProjectService.OpenSolution == null)
            {
                return;
            }

            // Each test suite file is refreshed on its own, using the project that owns its file
            // item.
            foreach (var tsProjectItem in GetTsProjectItems()) {
				RefreshReferencedAssemblies(tsProjectItem.Project, tsProjectItem.FileName);
			}
		}

		/// <summary>
		/// Aligns a suite's referenced assemblies with the project's current assembly references.
		/// An open suite is always loaded and updated. A closed suite is first checked through a
		/// lightweight XML reader and is loaded only when its stored references differ, so
		/// unchanged closed suites are never loaded.
		/// </summary>
		static void RefreshReferencedAssemblies(IProject project, string rxTestSuiteFileName) {
			var currentReferencedAssembliesList = ProjectUtil.GetProjectAssemblyReferenceList(project, false);
			TestSuite testSuite = null;
			TestSuiteReferencedAssembliesXmlReader rxTestSuiteXmlReader = null;
			
			if (FileService.IsOpen(rxTestSuiteFileName))	{
				testSuite = RxTestingUtil.GetTestSuiteByFileName(rxTestSuiteFileName);
			}
			else {
				// A reader failure is logged and leaves the reader null, so a closed suite that
				// cannot be read is skipped instead of aborting the caller.
				try {
					rxTestSuiteXmlReader = new TestSuiteReferencedAssembliesXmlReader(rxTestSuiteFileName, true);
				}
				catch (Exception exception) {
					LoggingService.Error("Could not create test suite xml reader. " + exception);
				}
			}
			
			if (rxTestSuiteXmlReader != null && !rxTestSuiteXmlReader.CompareReferences(currentReferencedAssembliesList)) {
				testSuite = RxTestingUtil.GetTestSuiteByFileName(rxTestSuiteFileName);
			}
			
			if (testSuite != null) {
				testSuite.ReferencedAssemblies = currentReferencedAssembliesList;
				// The flags make the view rescan modules and apply the new reference list without
				// saving modified test modules.
				RxTestingUtil.UpdateTestingView(testSuite, saveTestModuleIfModified: false, reScanModules: true, updateReferencedAssemblies: true);
			}
		}

		/// <summary>
		/// After a build, rewrites relative paths inside the test suite files found next to the
		/// output assembly. Unknown and missing projects are skipped. If the output directory
		/// cannot be listed, the error is logged and nothing is changed.
		/// </summary>
		static void UpdateDataFilesRelativePath(IProject project) {
			if (project is UnknownProject || project is MissingProject) {
				return;
			}
			string currentOutputPath = null;
			if (project.OutputAssemblyFullPath != null) {
				currentOutputPath = Path.GetDirectoryName(project.OutputAssemblyFullPath);
				// Starts empty so a null output path or a listing failure cannot leave the
				// variable unset.
				var testSuiteFileFullNames = new string[] { };
                try {
					testSuiteFileFullNames = Directory.GetFiles(currentOutputPath, $"*.{FileExtensions.TestSuiteExtension}");
                }
                catch (Exception exc) {
					LoggingService.Error($"Could not find test suite files in the given directory '{currentOutputPath}'. ", exc);
					return;
                }
				if (testSuiteFileFullNames.Length > 0) {
					var originalProjectDirectory = project.Directory;
					var originalWorkingDirecotry = TestSuite.WorkingDirectory;
					// Suites are loaded and rewritten with the working directory set to the
					// project directory; the previous value is restored after the loop.
					TestSuite.WorkingDirectory = originalProjectDirectory;
					foreach (var fileName in testSuiteFileFullNames) {
						// The file name comes from the output directory, so the suite handled here
						// is the copy next to the built assembly.
						var testSuite = RxTestingUtil.GetTestSuiteByFileName(fileName);
						if (testSuite != null) {
							UpdateDataConnectorPath(testSuite, project);
							UpdateReportTemplatePath(testSuite, project);
							RxTestingUtil.UpdateTestingView(testSuite, false);
						}
					}
					TestSuite.WorkingDirectory = originalWorkingDirecotry;
				}
			}
		}

		/// <summary>
		/// Makes a relative report template folder resolvable from the output directory. Empty or
		/// rooted values, and folders already valid under the output directory, stay as they are.
		/// Otherwise the folder is resolved against the project directory. If its files are project
		/// items copied to output, the items' project-relative folder is kept when that folder
		/// works under output. In every other case the stored path points from output back to the
		/// project folder, e.g. C:\P\Reports seen from C:\P\bin\Debug.
		/// </summary>
		private static void UpdateReportTemplatePath(TestSuite testSuite, IProject project) {
			if (string.IsNullOrEmpty(testSuite.ReportSettings.ReportTemplateFolder)) {
				return;
			}
			
			if (Path.IsPathRooted(testSuite.ReportSettings.ReportTemplateFolder)) {
				return;
			}
			
			if (IsPresentInOutputDir(testSuite.ReportSettings.ReportTemplateFolder, project)) {
				return;
			}

			var currentOutputPath = Path.GetDirectoryName(project.OutputAssemblyFullPath);
			var projectDirectory = project.Directory;
			var reportTemplateFolder = testSuite.ReportSettings.ReportTemplateFolder;
			var absoluteReportTemplatePath = FileUtility.GetAbsolutePath(projectDirectory, reportTemplateFolder);

			if (IsReportTemplateCopyLocal(absoluteReportTemplatePath, out var fpis))
			{
				// Only the first project item decides the folder, taken as its directory relative
				// to its own project's directory.
				var fpi = fpis.First();
				if (!string.IsNullOrEmpty(fpi.Project?.Directory)) {
					var relativeReportTemplatePath = FileUtility.GetRelativePath(fpi.Project.Directory, Path.GetDirectoryName(fpi.FileName));
					if (IsReportEnvironmentValid(FileUtility.GetAbsolutePath(currentOutputPath, relativeReportTemplatePath))) {
						testSuite.ReportSettings.ReportTemplateFolder = relativeReportTemplatePath;
						return;
					}
				}
			}
			
			var newReportTemplatePath = FileUtility.GetRelativePath(currentOutputPath, absoluteReportTemplatePath);
			testSuite.ReportSettings.ReportTemplateFolder = newReportTemplatePath;
		}
		
		/// <summary>
		/// Returns true when the folder contains at least one file that is a project item and no
		/// item found is marked CopyToOutputDirectory.Never. Files outside any project are ignored.
		/// The first Never item returns false at once. On an exception the warning is logged and
		/// the result depends on what was collected before the failure; a missing folder gives
		/// false.
		/// </summary>
		private static bool IsReportTemplateCopyLocal(string reportTemplateFolder, out List<FileProjectItem> fpis) {
			fpis = new List<FileProjectItem>();
			try {
				foreach (var fileName in Directory.GetFiles(reportTemplateFolder)) {
					
					var fpi = ProjectService.FindFile(fileName);
					
					if (fpi != null && fpi.CopyToOutputDirectory == CopyToOutputDirectory.Never) {
						return false;
					}
					
					if (fpi != null) {
						fpis.Add(fpi);
					}
				}
			}
			catch (Exception exception) {
				LoggingService.Warn("IsReportTemplateCopyLocal failed.", exception);
			}

			return fpis.Count > 0;
		}
		
		private static bool IsPresentInOutputDir(string path, IProject project) {
			var projectOutputPath = Path.GetDirectoryName(project.OutputAssemblyFullPath);
			// Callers pass relative paths only, so the path is resolved inside the project's
			// output directory.
			return IsReportEnvironmentValid(Path.Combine(projectOutputPath, path));
		}
		
		/// <summary>
		/// A folder counts as valid only if it exists and ReportEnvironment.Create accepts it as
		/// both of its folders; any exception from that call yields false. The created environment
		/// is not kept.
		/// </summary>
		private static bool IsReportEnvironmentValid(string outputDirPath) {
            if (Directory.Exists(outputDirPath))
            {
                try
                {
                    ReportEnvironment.Create("TestIfEnvCanBeCreated", outputDirPath,outputDirPath);
                    return true;
                }
                catch
                {
					return false;
				}
			}

			return false;
		}

		/// <summary>
		/// For every file data connector with a relative FileName whose resolved file exists and is
		/// rooted, the FileName is rewritten. If the file is a project item that is copied to
		/// output, the new path is relative to the project directory. Otherwise the new path points
		/// from the output directory to the file. A failure on one connector is logged and the loop
		/// moves on to the next.
		/// </summary>
		static void UpdateDataConnectorPath(TestSuite testSuite, IProject project) {
			string currentOutputPath = Path.GetDirectoryName(project.OutputAssemblyFullPath);
			string projectDirectory = project.Directory;
			foreach (var dataConnector in testSuite.DataConnectorManager.DataConnectors) {
				var fileDataConnector = dataConnector as FileDataConnector;
				if (fileDataConnector != null && !Path.IsPathRooted(fileDataConnector.FileName)) {
					try {
						var resolvedFileName = FileUtility.NormalizePath(fileDataConnector.ResolvedFileName);
						if (File.Exists(resolvedFileName)) {
							if (Path.IsPathRooted(resolvedFileName)) {
								var fpi = project.FindFile(resolvedFileName);
								// New filename must be relative to the data connector (which is also relative to the project directory).
								// project.FileDirectory is the file directory relative to the project directory.
								if (fpi != null && fpi.CopyToOutputDirectory != CopyToOutputDirectory.Never) {
								   var fileName = FileUtility.GetRelativePath(projectDirectory, resolvedFileName);

									fileDataConnector.FileName = fileName;
								}
								else {
									// dataconector.Filename gets resolved from outputpath as we do not read/write storage columns.
									// we have to read outputpath relative to project directory.
									if (resolvedFileName != null) {
										var currentPath = FileUtility.GetAbsolutePath(projectDirectory, resolvedFileName);
										var fileName = FileUtility.GetRelativePath(currentOutputPath, currentPath);
										fileDataConnector.FileName = fileName;
									}
								}
							}
						}
					}
					catch (Exception exception) {
						LoggingService.Error("Could not resolve relative data source filename. " + exception);
						continue;
					}
				}
			}
		}

		/// <summary>
		/// When a test suite primary view closes, collects the data connector files still used by
		/// the remaining suite editors and passes them to ClearActiveFileWatchers. If no suite
		/// editor is left, or none uses data files, the parameterless overload is called instead.
		/// </summary>
		static void Workbench_ViewClosed(object sender, ViewContentEventArgs e)	{
			if (e.Content is RxTestSuitePrimaryViewContent) {
				bool containsTestSuitePrimaryView = false;
				// Case-insensitive, so a data file named with different casing by two suites is
				// passed only once.
				var dataConnectorFileNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (var content in WorkbenchSingleton.Workbench.ViewContentCollection) {
                    if (RxTestingUtil.GetTestingEditorByViewContent(content) is TestSuiteEditor testSuiteEditor)
                    {
                        foreach (var fileName in testSuiteEditor.TestSuite.DataConnectorManager.UsedDataConnectorFiles) {
							if (!dataConnectorFileNames.Contains(fileName)) {
								dataConnectorFileNames.Add(fileName);
							}
						}
						containsTestSuitePrimaryView = true;
					}
				}

				if (containsTestSuitePrimaryView && dataConnectorFileNames.Count > 0) {
					FileChangeWatcherService.Instance.ClearActiveFileWatchers(new List<string>(dataConnectorFileNames));
				}
				else {
					FileChangeWatcherService.Instance.ClearActiveFileWatchers();
				}
			}
		}

		/// <summary>
		/// Runs on every solution init. Unregistering first keeps each handler attached once, even
		/// if init fires again without a SolutionClosing in between.
		/// </summary>
		static void FileService_SolutionInitCompleted(object sender, EventArgs e) {
			UnregisterEvents();

			FileUtility.FileSaved += FileUtility_FileSaved;
			FileService.FileRenamed += FileService_FileRenamed;
			ProjectService.SolutionFolderRemoved += ProjectService_SolutionFolderRemoved;
			ProjectService.ProjectItemAdded += ProjectService_ProjectItemAdded;
			ProjectService.ProjectItemRemoved += ProjectService_ProjectItemRemoved;
			ProjectService.ProjectItemCopied += ProjectService_ProjectItemCopied;
			ProjectService.BuildFinished += ProjectService_BuildFinished;

			// Runs after the handlers are attached, so the working directory and startup project
			// reflect the newly loaded solution.
			UpdateTestSuiteWorkingDirectory();
			SetStartupProjectToTestSuiteProject();
		}

		static void ProjectService_SolutionFolderRemoved(object sender, SolutionFolderEventArgs e) {
			// The module list is an argument, so it is taken when the folder is removed; only the
			// task check is delayed by 1000 ms.
			WorkbenchSingleton.SafeThreadAsyncCall(
				delay: 1000,
				code: AddTestModuleTasks,
				RxTestingUtil.GetAllTestSuiteModules<TestModuleLeaf>());
		}

		/// <summary>
		/// Runs two independent checks. If the source path still maps to a project, the module
		/// browser and module group names are refreshed after 500 ms. If the target is a test suite
		/// file, the current project's run configurations are renamed, using the names without
		/// extension.
		/// </summary>
		static void FileService_FileRenamed(object sender, ICSharpCode.SharpDevelop.FileRenameEventArgs e) {
			// renaming a test case file
			if (ProjectService.GetProject(e.SourceFile) != null) {
                if (SharpDevelopHelper.RxModuleBrowser is RxModuleBrowser moduleBrowser)
                {
                    WorkbenchSingleton.SafeThreadAsyncCall(
						delay: 500,
						code: new Action(moduleBrowser.RefreshModuleBrowser));
                }
				WorkbenchSingleton.SafeThreadAsyncCall(
					delay: 500, 
					code: RxTestingUtil.UpdateTestSuiteModuleGroupNames);
            }

			// renaming a test suite file
			if (IsTestSuite(e.TargetFile)) {
				var project = ProjectService.CurrentProject;
				if (project != null) {
					UpdateTestSuiteRunConfiguration(project, Path.GetFileNameWithoutExtension(e.SourceFile), Path.GetFileNameWithoutExtension(e.TargetFile));
				}
			}
		}

		static bool IsTestSuite(string file) {
			// The extension is compared case-insensitively, so upper-case variants of the test
			// suite extension also match.
			return string.Equals(Path.GetExtension(file), $".{FileExtensions.TestSuiteExtension}", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Renames only entries whose suite name matches exactly, using an ordinal, case-sensitive
		/// comparison. The sequence is written back only if at least one entry changed.
		/// </summary>
		static void UpdateTestSuiteRunConfiguration(IProject project, string oldTestSuiteName, string newTestSuiteName) {
			var lstRunConfigurations = RxTestingUtil.GetTestSequence(project);
			bool isModified = false;
			foreach (var tsContent in lstRunConfigurations) {
				if (string.Equals(tsContent.TestSuite, oldTestSuiteName)) {
					tsContent.TestSuite = newTestSuiteName;
					isModified = true;
				}
			}

			if (isModified) {
				RxTestingUtil.UpdateTestSequence(project, lstRunConfigurations);
			}
		}

		static void DeleteTestSuiteRunConfiguration(IProject project, string testSuiteName) {
			var oldRunConfigurations = RxTestingUtil.GetTestSequence(project);
			// Where is lazy. Because the filter draws on the same list, SequenceEqual is false
			// only when at least one entry was removed, and only then is the filtered sequence
			// written back.
			var newRunConfigurations = oldRunConfigurations.Where(tsc => !string.Equals(tsc.TestSuite, testSuiteName));
			if (!oldRunConfigurations.SequenceEqual(newRunConfigurations)) {
				RxTestingUtil.UpdateTestSequence(project, newRunConfigurations);
			}
		}

		static void FileUtility_FileSaved(object sender, FileNameEventArgs e) {
			var filename = e.FileName;
			
			// check if module group table is saved, to update task list
			if ((ProjectService.GetProject(filename) == null) && (Path.GetExtension(filename) == ModuleGroupTable.FileExtensionWithDot)) {
				AddTestModuleTasks(RxTestingUtil.GetAllTestSuiteModules<ModuleGroupLeaf>());
			}
		}

		/// <summary>
		/// Variable tasks are added after every build, for modules that sit under a test case. Path
		/// rewriting and the missing-module check run only when results exist and report no errors;
		/// the pattern is false for null results.
		/// </summary>
		static void ProjectService_BuildFinished(object sender, BuildEventArgs e) {
			var modules = RxTestingUtil.GetAllTestSuiteModules<TestModuleLeaf>();
			foreach (var module in modules) {
				if (TestSuiteEntryHierarchy.GetParentTestCase(module) is TestCaseNode parentTc) {
					AddUnboundVariableTasks(module, parentTc);
					AddMissingBoundVariableTasks(module, parentTc);
				}
			}

			if (e.Results is { ErrorCount: 0 }) {
				var builtProjects = new List<IProject>();
                foreach (var builtProject in e.Results.BuiltProjects) {
                    // Built items can be projects or wrappers from
                    // BuildModifiedProjectsOnlyService. Wrappers are unwrapped, and any other
                    // buildable is ignored.
                    switch (builtProject)
                    {
                        case IProject project:
                            builtProjects.Add(project);
                            break;
                        case BuildModifiedProjectsOnlyService.IBuildableWrapper wrapper:
                        {
                            if (wrapper.WrappedBuildable is IProject wrappedProject) {
                                builtProjects.Add(wrappedProject);
                            }

                            break;
                        }
                    }
                }

                foreach (var builtProject in builtProjects) {
                    UpdateDataFilesRelativePath(builtProject);
                }
                // build can affect whether a test module can be properly identified now or not
                WorkbenchSingleton.SafeThreadAsyncCall(AddTestModuleTasks, RxTestingUtil.GetAllTestSuiteModules<TestModuleLeaf>());
			}
		}

        /// <summary>
        /// Does nothing when the map is empty. Otherwise all map keys go into one list, which
        /// becomes a single task identified by suite file, entry path and module id.
        /// </summary>
        static void AddMissingBoundVariableTasks(TestModuleLeaf module, TestCaseNode testCase) {
			if (!module.MissingDataVariableMap.Any()) {
				return;
			}

			var missingVars = new ModuleVarItemList();
			module.MissingDataVariableMap.ForAll(delegate (KeyValuePair<ModuleVarItem, IDataBindingInfo> kvp) { missingVars.Add(kvp.Key); });

			RemoveMissingVariablesTask.AddTask(new FileName(testCase.TestSuite.FileName), TestSuiteEntryUtil.GetEntryPath(module), module.Id, missingVars);
		}

		static void AddUnboundVariableTasks(TestModuleLeaf module, TestCaseNode testCase) {
            // Only runs when the test case's effective warn-unbound setting is on. Variables are
            // refreshed from the module root first so the unbound check sees current data.
            if (testCase.GetEffectiveWarnUnbound()) {
				RxTestingUtil.RefreshAvailableModuleVariables(module, module.Root);
				var unboundVariables = RxTestingUtil.GetUnboundModuleVariables(module);
				if (unboundVariables.Count > 0) {
					TaskService.Add(new UnboundVariablesTask(new FileName(testCase.TestSuite.FileName), TestSuiteEntryUtil.GetEntryPath(module), module.Id,
					                unboundVariables.ToString()));
				}
			}
		}

		/// <summary>
		/// Adds a task for every module instance with the given GUID, so a module used in several
		/// places gets one task per use.
		/// </summary>
		static void AddTestModuleTasks(IList<TestModuleLeaf> testModules, CaseInsensitiveString moduleGuid) {
			var anyTaskAdded = false;
			foreach (var module in testModules) {
				if (module.ModuleGuid == moduleGuid) {
					anyTaskAdded = true;
					// do not publish with commit command, since custom code file of repository may not be available (see also RecordingInfoCustomCodeProxy)
					var fileName = module.Root.FileName;
					RemoveModulesTask.AddToTaskService(RxTestSuiteModuleRemoveTask.Create(moduleGuid, module.DisplayName, fileName));
				}
			}

			if (anyTaskAdded) {
				RxTestingUtil.ShowWarningsPad();
			}
		}

		/// <summary>
		/// Adds a task for every module whose GUID is a key in the group table's entry manager,
		/// i.e. every module that belongs to the table being deleted.
		/// </summary>
		static void AddModuleGroupTasks(IList<TestModuleLeaf> testModules, ModuleGroupTable groupTable) {
			var anyTaskAdded = false;
			foreach (var module in testModules) {
				var moduleGuid = module.ModuleGuid;
				if (((ITestSuiteEntryRootInternal)groupTable).EntryManager.ContainsKey(moduleGuid)) {
					anyTaskAdded = true;
					// do not publish with commit command, since custom code file of repository may not be available (see also RecordingInfoCustomCodeProxy)
					var fileName = module.Root.FileName;
					RemoveModulesTask.AddToTaskService(RxTestSuiteModuleRemoveTask.Create(moduleGuid, module.DisplayName, fileName));
				}
			}

			if (anyTaskAdded) {
				RxTestingUtil.ShowWarningsPad();
			}
		}

		/// <summary>
		/// Runs before a file is removed. Files outside projects and recording, user-code or
		/// repository files are skipped. Module group tables are recognised by extension. Any other
		/// file is treated as a possible module, and no task is added when it has no GUID or is the
		/// source of a tracked move.
		/// </summary>
		static void FileService_FileRemoving(object sender, ICSharpCode.SharpDevelop.FileCancelEventArgs e) {
			var filename = e.FileName;
			var extension = Path.GetExtension(filename);

			var fpi = ProjectService.FindFile(filename);
			// only proceed if we are dealing with a file (i.e. fpi is not null)
			// and the file is one of (testsuite|moduletable|modulegroup)
			// and it is not a recording of a repo
			if (fpi != null && !(fpi.IsRecUserCodeFpi()) && !fpi.IsRecCodeOrRepCodeFpi() && !fpi.IsRepoFpi()) {
				var testModules = RxTestingUtil.GetAllTestSuiteModules<TestModuleLeaf>();
				// we're dealing with a module group table which gets deleted
				if (extension == ModuleGroupTable.FileExtensionWithDot) {
					var moduleGroupTable = RxTestingUtil.GetModuleGroupTable(filename);
					if (moduleGroupTable != null) {
						AddModuleGroupTasks(testModules, moduleGroupTable);
					}
				}
				else {
					// we're dealing with a module (=testmodule) which gets deleted
					var moduleGuid = RxTestingUtil.GetModuleGuidByFileName(filename, true);
					if (moduleGuid != (CaseInsensitiveString)null && RecRepoFpiChanges.Instance.MovedFpis.FindSourceByFileName(filename) == null) {
						AddTestModuleTasks(testModules, moduleGuid);
					}
				}
			}
		}

		static void Workbench_ActiveViewContentChanged(object sender, EventArgs e) {
			UpdateTestSuiteWorkingDirectory();
		}

		/// <summary>
		/// Changes the working directory only when the active view is a test suite editor; for any
		/// other view the previous value stays.
		/// </summary>
		static void UpdateTestSuiteWorkingDirectory() {
			var viewContent = WorkbenchSingleton.Workbench.ActiveViewContent;
			if (viewContent != null && RxTestingUtil.GetTestingEditorByViewContent(viewContent) is TestSuiteEditor testSuiteEditor) {
				TestSuite.WorkingDirectory = Path.GetDirectoryName(testSuiteEditor.TestSuite.FileName);
			}
		}

		static void ProjectService_ProjectItemCopied(object sender, ProjectItemCopyEventArgs e) {
			// The new GUID is created when the event fires. A target that is not a FileProjectItem
			// becomes null, and TrySetNewTestModuleGuid ignores null.
			WorkbenchSingleton.SafeThreadAsyncCall(TrySetNewTestModuleGuid, e.TargetItem as FileProjectItem, Guid.NewGuid());
		}

		/// <summary>
		/// Keeps a startup project that already contains a test suite. Otherwise the project
		/// holding the first known test suite file becomes the startup project; with no suite,
		/// nothing changes.
		/// </summary>
		static void SetStartupProjectToTestSuiteProject() {
			// only do this for solutions
            if (ProjectService.OpenSolution != null) {
                var startupProject = ProjectService.OpenSolution.StartupProject;
                if (startupProject != null && ProjectUtil.GetFileProjectItemsByExtension("." + FileExtensions.TestSuiteExtension, startupProject).Count > 0) {
					return;
				}

				// project of first testsuite is StartupProject
                var solutionTestSuiteFilenames = RxTestingUtil.TestSuiteFileNames;
                if (solutionTestSuiteFilenames.Count > 0) {
                    var projectTestSuiteFilename = ProjectService.OpenSolution.FindProjectContainingFile(solutionTestSuiteFilenames[0]);
                    if (projectTestSuiteFilename != null) {
                        ProjectService.OpenSolution.Preferences.StartupProject = projectTestSuiteFilename;
                    }
                }
            }
        }

		static void ProjectService_ProjectItemAdded(object sender, ProjectItemEventArgs e) {
			// either add project of type testsuite or codefile (e.g. modulegroup, etc.) project
			if (e.ProjectItem is FileProjectItem) {
				// Clears any pending remove task for the added item, so a file that comes back no
				// longer shows a removal warning.
				RxTestingUtil.RemoveExistingModuleRemoveTask(e.ProjectItem);
			}
		}

		static void ProjectService_ProjectItemRemoved(object sender, ProjectItemEventArgs e) {
			// Only items removed with reason Remove drop their suite's run configurations.
			if (e.Reason == ProjectItemEventArgs.ReasonType.Remove && IsTestSuite(e.ProjectItem.FileName)) {
				DeleteTestSuiteRunConfiguration(e.Project, Path.GetFileNameWithoutExtension(e.ProjectItem.FileName));
			}
		}

		/// <summary>
		/// Opens the first test suite of the startup project, but only when no file is open yet.
		/// Any exception, including one from a missing startup project, is logged.
		/// </summary>
		static void ProjectService_OpenViewsFallback(object sender, SolutionEventArgs e) {
			try {
				if (FileService.OpenedFiles.Count < 1) {
                    foreach (var fileName in RxTestingUtil.TestSuiteFileNames) {
                        var fpi = e.Solution.StartupProject.FindFile(fileName);
                        if (fpi != null) {
                            FileService.OpenFile(fileName);
                            return;
                        }
                    }
				}
            }
            catch (Exception exception)
            {
                LoggingService.Error("Could not open test suite file. ", exception);
            }
		}

		static void ProjectService_SolutionClosing(object sender, SolutionEventArgs e) {
			UnregisterEvents();
		}

		/// <summary>
		/// Mirrors the subscriptions in FileService_SolutionInitCompleted and must be kept in step
		/// with them. Removing a handler that is not attached has no effect.
		/// </summary>
		static void UnregisterEvents() {
			FileUtility.FileSaved -= FileUtility_FileSaved;
			FileService.FileRenamed -= FileService_FileRenamed;
			ProjectService.SolutionFolderRemoved -= ProjectService_SolutionFolderRemoved;
			ProjectService.ProjectItemAdded -= ProjectService_ProjectItemAdded;
			ProjectService.ProjectItemRemoved -= ProjectService_ProjectItemRemoved;
			ProjectService.ProjectItemCopied -= ProjectService_ProjectItemCopied;
			ProjectService.BuildFinished -= ProjectService_BuildFinished;
		}

		/// <summary>
		/// Gives a copied test module a new identity. Only existing compile items that are not
		/// recording or repository code are handled. Every test module attribute in the parsed file
		/// gets the same new GUID. The file is saved without publishing only when at least one
		/// attribute was found, because wasModified becomes true on the first loop pass.
		/// </summary>
		static void TrySetNewTestModuleGuid(FileProjectItem moduleFpi, Guid newGuid) {
			if (moduleFpi != null && File.Exists(moduleFpi.FileName) &&
				moduleFpi.ItemType == ItemType.Compile &&
				!moduleFpi.IsRecCodeOrRepCodeFpi()) {
				var parserInfo = ParserService.ParseFile(moduleFpi.FileName);

				if (parserInfo?.CompilationUnit != null) {
					var moduleAttributes = RxTestingUtil.GetTestModuleAttributesByCompilationUnit(parserInfo.CompilationUnit);
					if (moduleAttributes.Count > 0) {
						// assign new unique guid
						var wasModified = false;
						var code = new CodeFileWrapper(moduleFpi.FileName);
						var document = code.CodeFileDocument;
						foreach (var moduleAttribute in moduleAttributes) {
							SetTestModuleGuidByDomRegion(moduleAttribute.Region, document, newGuid);

							if (!wasModified) {
								wasModified = true;
							}
						}

						if (wasModified) {
							// save copied test module file without publishing
							code.Commit(false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Replaces the text between the first two double quotes of the attribute region with the
		/// GUID in upper-case default format. Example: region [X("old")] at document offset 100 has
		/// quotes at 3 and 7, so start becomes 4 and offsets 104 to 107 are replaced. A region with
		/// fewer than two quotes is left unchanged.
		/// </summary>
		static void SetTestModuleGuidByDomRegion(DomRegion domRegion, IDocument document, Guid newGuid) {
			var startOffset = CodeFileEditor.GetStartOffset(domRegion, document);
			var endOffset = CodeFileEditor.GetEndOffset(domRegion, document);
			var region = document.GetText(startOffset, endOffset - startOffset);

			var guidStringStart = 0;
			guidStringStart = region.IndexOf('"', guidStringStart);
			if (guidStringStart < 0) {
				return;
			}
			guidStringStart++; // move pointer past the leading '"'
			var guidStringEnd = region.IndexOf('"', guidStringStart);
			if (guidStringEnd < 0) {
				return;
			}

			var guidString = newGuid.ToString();
			guidString = guidString.ToUpperInvariant();

			var startOffsetGuid = startOffset + guidStringStart; // relative to region -> relative to document
			var endOffsetGuid = startOffset + guidStringEnd; // relative to region -> relative to document
			document.Replace(startOffsetGuid, endOffsetGuid - startOffsetGuid, guidString);
		}

		/// <summary>
		/// Instance handler for workbench unload; it detaches both workbench lifecycle handlers and
		/// the active-view handler.
		/// </summary>
		void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e) {
			WorkbenchSingleton.WorkbenchCreated -= WorkbenchSingleton_WorkbenchCreated;
			WorkbenchSingleton.WorkbenchUnloaded -= WorkbenchSingleton_WorkbenchUnloaded;
			WorkbenchSingleton.Workbench.ActiveViewContentChanged -= Workbench_ActiveViewContentChanged;
		}

		/// <summary>
		/// Attaches the workbench view handlers and the solution-lifecycle handlers. The
		/// per-solution project and file handlers follow later, in
		/// FileService_SolutionInitCompleted.
		/// </summary>
		void WorkbenchSingleton_WorkbenchCreated(object sender, EventArgs e) {
			WorkbenchSingleton.Workbench.GetPad(typeof(PropertyPad));
			WorkbenchSingleton.Workbench.ViewClosed += Workbench_ViewClosed;
			WorkbenchSingleton.Workbench.ActiveViewContentChanged += Workbench_ActiveViewContentChanged;
			FileService.SolutionInitCompleted += FileService_SolutionInitCompleted;
			ProjectService.OpenViewsFallback += ProjectService_OpenViewsFallback;
			ProjectService.SolutionClosing += ProjectService_SolutionClosing;
			FileService.FileRemoving += FileService_FileRemoving;
		}
	}
}
