/*
 * Adapts the SharpDevelop workbench to the IIdeService contract, passing each query and action on
 * to the IDE's static services such as ProjectService, DebuggerService and the project browser
 * pad. The constructor forwards file-watcher changes to the IDE's file-saved event. It also waits
 * until the workbench exists before hooking keyboard focus and debugger mode, which it then
 * re-raises as its own events. Importing a folder checks that the folder lies under the current
 * project, adds the folder and the files below it, saves the project and refreshes the browser.
 * Project creation runs on the workbench thread, builds a template into the open solution and
 * saves it; deletion removes references, the solution entry and the directory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Project.Commands;
using ICSharpCode.SharpDevelop.SourceControl;

using NLog;

using Ranorex.Common.Extensions;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core;
using static Ranorex.Core.FileChangeWatcher;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs.FormsTheme;
using Ranorex.Sharpdevelop;

using TreeNode = System.Windows.Forms.TreeNode;
using FileService = ICSharpCode.SharpDevelop.FileService;

namespace Ranorex.Addins
{
    internal class AlvoViaIDEService : IIdeService
    {
        private static readonly string NuGetPackageConfigFileName = "packages.config";
        private static readonly string RanorexAutomationHelpersNuGetPackageName = "Ranorex.AutomationHelpers";
        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Used both to create and to delete the helpers project, while HasRanorexHelpersProject
        /// looks for the project under a localized resource name instead.
        /// </summary>
        private static readonly Name AutomationHelpersProjectName = new Name("Ranorex Automation Helpers");

        private const string ThemePropName = "Theme";
        private readonly IFileSystemService fileSystem;
        private readonly ISolutionSettings solutionSettings;
        private readonly ISolutionLicenseManager licFile;

        public AlvoViaIDEService(IFileSystemService fileSystem, ISolutionSettings solutionSettings)
        {
            // fileSystem must be non-null; solutionSettings is stored as given and is read by
            // HasSolutionSettings and CreateSolutionSettingsForCurrentSolution.
            this.fileSystem = fileSystem.CheckNotNull(nameof(fileSystem));
            this.solutionSettings = solutionSettings;

            // The lambda reads ProjectService.OpenSolution on every call, so the license manager
            // follows whichever solution is open at that moment, not the one open at construction.
            licFile = new LicenseManagerSolutionFile(() => ProjectService.OpenSolution, fileSystem);

            // Hooks that need the main window are deferred to OneTimeRegistrations, because the
            // window may not exist yet when this service is built.
            WorkbenchSingleton.WorkbenchCreated += OneTimeRegistrations;
            // Every change the watcher reports is re-announced as a file save, with the watcher's
            // file name made absolute first.
            FileChangeWatcherService.Instance.FileChanged += (s, e) => NotifyFileSaved(FilePath.FromString(e.FileName).ToAbsolute());
            // Runs during construction, so the engine setting is in place before any other member
            // of this service is used.
            EnableRanorexStudioLicensing();
        }

        /// <summary>
        /// Raised with the workbench as sender each time the main window loses keyboard focus.
        /// </summary>
        public event EventHandler KeyboardFocusChanged;

        /// <summary>
        /// Raised with a null sender whenever the debugger's run-with-debugger setting changes.
        /// </summary>
        public event EventHandler RunWithDebuggerChanged;

        /// <summary>
        /// Empty when there is no current project or its directory is null.
        /// </summary>
        public Opt<string> CurrentProjectFolder => Opt.From(ProjectService.CurrentProject?.Directory);

        public bool HasEditDatasourcePermission => true;

        public bool HasEditTestcasePermission => true;

        public bool HasOpenSolution => ProjectService.OpenSolution != null;

        public bool HasSolutionSettings => solutionSettings.ExistsForCurrentSolution;

        /// <summary>
        /// Requires an open solution, because OpenSolution is dereferenced without a check.
        /// </summary>
        public bool HasRanorexHelpersProject
        {
            get
            {
                // First looks for a project whose name equals the localized helpers project name;
                // if one is found the result is true at once.
                if (!ProjectService.OpenSolution.Projects.Any(p => p.Name == ResourceService.GetString("Templates.Project.Ranorex.HelpersProject_32.Name")))
                {
                    // Otherwise reads every project item whose Include is exactly
                    // "packages.config" and checks its text for the package id, so an item
                    // included as "Sub\packages.config" is not examined.
                    return ProjectService.OpenSolution.Projects.SelectMany(p => p.Items.Where(i => i.Include == NuGetPackageConfigFileName).Select(i => i.FileName)).Any(f => fileSystem.File.ReadAllText(f.ToAbsoluteFilePath()).Contains(RanorexAutomationHelpersNuGetPackageName));
                }

                return true;
            }
        }

        public bool IsDebuggerRunning => DebuggerService.IsDebuggerStarted;

        public bool IsStudioMode => true;

        public bool RunWithDebugger => DebuggerService.RunWithDebugger;

        /// <summary>
        /// The cast reaches the Name member; with no open solution the conditional access gives
        /// null and the result is empty.
        /// </summary>
        public Opt<string> SolutionName => Opt.From(((AbstractSolutionFolder) ProjectService.OpenSolution)?.Name);

        public Theme GetTheme()
        {
            return NoIdeService.GetThemeInternal();
        }

        /// <summary>
        /// Returns a materialized list, or an empty list when no solution is open.
        /// </summary>
        public IEnumerable<String> GetProjectNames()
        {
            if (ProjectService.OpenSolution != null)
            {
                return ProjectService.OpenSolution.Projects.Select(p => p.Name).ToList();
            }

            return new List<String>();
        }

        public void AddExistingFolderToProject(string directory)
        {
            // Failure messages are discarded by this overload.
            AddExistingFolderToProject(directory, _ => { });
        }

        public void AddExistingFolderToProject(string directory, Action<string> onFail)
        {
            directory.CheckNotNull(nameof(directory));

            // Lists files in all subdirectories; nested directories get no folder item of their
            // own, so an empty subdirectory is not added.
            List<AbsoluteFilePath> GetFilesRecursively(AbsoluteDirPath path)
            {
                return fileSystem.Directory.GetFiles(path, new Pattern("*"), SearchOption.AllDirectories).ToList();
            }

            // A directory outside the current project gets nothing added; onFail receives the
            // formatted message instead.
            if (!IsSubDirectoryOfProject(directory))
            {
                onFail(string.Format(StringParser.Parse("${res:Ranorex.Sharpdevelop.RxTestSuite.AlvoViaIDEService.DirOutsideTheProjectDir}"), directory));
                return;
            }

            // The folder item is added before its files, each file as Content copied when newer;
            // the project is saved once after all items are added.
            AddItemToCurrentProject(directory, ItemType.Folder, CopyToOutputDirectory.PreserveNewest);
            GetFilesRecursively(directory.ToAbsoluteDirPath()).ForEach(f => AddItemToCurrentProject(f.Value, ItemType.Content, CopyToOutputDirectory.PreserveNewest));
            ProjectService.CurrentProject.Save();
            // The browser refresh uses the path relative to the project folder and is skipped when
            // there is no current project.
            GetRelativePathToProjectFolder(directory).Map(v => TryRefreshProjectBrowser(v));
        }

        /// <summary>
        /// The item is named after the file's name and keeps its absolute path.
        /// </summary>
        public void AddFileToCurrentSolution(AbsoluteFilePath path)
        {
            ((SolutionFolder)ProjectService.OpenSolution).AddItem(new SolutionItem((string)path.File.Name, path.Value));
        }

        public void CreateSolutionSettingsForCurrentSolution()
        {
            solutionSettings.CreateForCurrentSolution();
        }

        public bool TryCreateRanorexHelpersProject()
        {
            // The project folder becomes "RanorexAutomationHelpers", and any C# template whose
            // name contains "HelpersProject" is used.
            return TryCreateRanorexProject(AutomationHelpersProjectName.Value, "RanorexAutomationHelpers", "HelpersProject");
        }

        public bool TryCreateRanorexProject(string projectName, string projectFileName, string projectTemplateName, string language = "C#")
        {
            projectName.CheckNotNull(nameof(projectName));
            projectFileName.CheckNotNull(nameof(projectFileName));
            projectTemplateName.CheckNotNull(nameof(projectTemplateName));

            // Called from another thread, the method re-enters itself on the workbench thread and
            // returns that call's result.
            if (WorkbenchSingleton.InvokeRequired)
            {
                return WorkbenchSingleton.SafeThreadFunction<string, string, string, string, bool>(TryCreateRanorexProject, projectName, projectFileName, projectTemplateName, language);
            }

            StandardHeader.SetHeaders();

            using (StringParserContext.Begin())
            {
                var c = new ProjectCreateInformation
                {
                    Solution = ProjectService.OpenSolution
                };

                // The project goes beside the solution file: for "C:\Sol\S.sln" and
                // projectFileName "Helpers", ProjectBasePath is "C:\Sol\Helpers".
                c.SolutionPath = Path.GetDirectoryName(c.Solution.FileName);

                c.SolutionName = c.Solution.Name;

                c.ProjectName = projectName;

                c.ProjectBasePath = Path.Combine(c.SolutionPath, projectFileName);

                // Null was rejected above, so only an empty string reaches this default.
                if (string.IsNullOrEmpty(projectTemplateName))
                {
                    projectTemplateName = "Templates.Project.Ranorex.TestRail.TestSuite.Name";
                }

                // Takes the first template in the given language whose name contains the key as a
                // substring, so a short key can match several templates.
                var projectTemplate = ProjectTemplate.ProjectTemplates.FirstOrDefault(t => t.Category == language && t.Name.Contains(projectTemplateName));
                // Without a template nothing is created; the error is logged, shown to the user,
                // and false is returned.
                if (projectTemplate == null)
                {
                    var msg = $"Unable to locate '{projectTemplateName}' template file in /SharpDevelop/BackendBindings/Templates!";
                    LoggingService.Error(msg);

                    MessageService.ShowErrorFormatted("${res:ICSharpCode.SharpDevelop.Gui.Dialogs.NewProjectDialog.UnableToCreateProject}", c.ProjectName, msg);
                    return false;
                }

                string projFileName = null;

                // An exception is logged and shown, and execution goes on to the file-name check
                // below, which then returns false.
                try
                {
                    projFileName = projectTemplate.CreateProject(c);
                }
                catch (Exception ex)
                {
                    try
                    {
                        Directory.Delete(projFileName, true);
                    }
                    catch (Exception deleteEx)
                    {
                        LoggingService.Error(deleteEx);
                    }

                    LoggingService.Error(ex);

                    MessageService.ShowErrorFormatted("${res:ICSharpCode.SharpDevelop.Gui.Dialogs.NewProjectDialog.UnableToCreateProject}", c.ProjectName, ex.Message);
                }

                if (string.IsNullOrEmpty(projFileName))
                {
                    return false;
                }

                // Each created project is attached under the project browser's root node, and the
                // solution is saved before the template's open actions run.
                var parentNode = ProjectBrowserPad.Instance.ProjectBrowserControl.RootNode as ISolutionFolderNode;
                foreach (var project in c.CreatedProjects)
                {
                    AddExistingProjectToSolution.AddProject(parentNode, project.FileName);
                }

                ProjectService.SaveSolution();

                projectTemplate.RunOpenActions(c);
            }

            return true;
        }

        public bool TryDeleteRanorexHelpersProject()
        {
            return TryDeleteProject(AutomationHelpersProjectName);
        }

        public bool TryDeleteProject(Name projectName)
        {
            try
            {
                // Single throws when no project or more than one project has the name; the catch
                // below turns that into false.
                IProject proj = ProjectService.OpenSolution.Projects.Single(p => p.Name == projectName.Value);

                // Every project reference to the project's GUID in any project is removed before
                // the project itself leaves the solution.
                foreach (var item in ProjectService.OpenSolution.Projects.SelectMany(p => p.Items).OfType<ProjectReferenceProjectItem>().Where(item => item.ProjectGuid == proj.IdGuid))
                {
                    ProjectService.RemoveProjectItem(item.Project, item);
                }

                ProjectService.RemoveSolutionFolder(proj.IdGuid);
                // The project directory is deleted recursively from disk, not only detached from
                // the solution.
                Directory.Delete(proj.Directory, true);

                return true;
            }
            catch (Exception e)
            {
                logger.Warn(e, "Failed to undo adding automation helpers project.");
                return false;
            }
        }

        public Opt<string> GetRelativePathToProjectFolder(string path)
        {
            path.CheckNotNull(nameof(path));

            string relPath = null;
            // The relative path is set only when a current project exists; otherwise relPath stays
            // null and the result is empty.
            CurrentProjectFolder.Map(projectFolder => relPath = FileUtility.GetRelativePath(projectFolder, path));
            return Opt.From(relPath);
        }

        /// <summary>
        /// Any exception from opening the spy view is logged as a warning and reported as false.
        /// </summary>
        public bool TryOpenSpy()
        {
            try
            {
                SpyService.ShowMainView();
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
                return false;
            }
        }

        public void UpdateToolbar()
        {
            ((WpfWorkbench)WorkbenchSingleton.MainWindow).UpdateMenuRx();
        }

        public void UpdateProjectBrowser()
        {
            ProjectBrowserPad.Instance.ProjectBrowserControl.RefreshView();
            ICSharpCode.SharpDevelop.Gui.OverlayIconManager.RefreshOverlayIcons();
        }

        /// <summary>
        /// Walks the whole tree breadth-first and expands every node whose Name or Text equals the
        /// argument; if no node matches, nothing happens.
        /// </summary>
        public void ExpandProjectBrowserItem(string name)
        {
            ProjectBrowserPad.Instance.ProjectBrowserControl.RootNode.TraverseBreadthFirst()
                 .Where(n => n.Name == name || n.Text == name).ToList()
                 .ForEach(n => n.Expand());
        }

        public void TryMakeSaveable(AbsoluteFilePath path)
        {
            SourceControlUtil.TryMakeSaveable(path.Value, true);
        }

        public bool IsFileReadOnly(string path)
        {
            return FileService.IsFileReadOnly(path);
        }

        public ISolutionLicenseManager GetLicenseManagerSolutionHelper()
        {
            return licFile;
        }

        public void NotifyFileSaved(AbsoluteFilePath path)
        {
            FileUtility.RaiseFileSaved(new FileNameEventArgs(path.Value));
        }

        public void HandleError(string message, string caption)
        {
            MessageService.ShowError(message, caption);
        }

        /// <summary>
        /// When no user key-value store is available, the theme choice is not stored.
        /// </summary>
        public void SelectTheme(Theme theme)
        {
            var store = BaseServices.UserKeyValueStore;
            store?.Set(ThemePropName, theme.Name);
        }

        private void AddItemToCurrentProject(string path, ItemType type, CopyToOutputDirectory copy)
        {
            // Nothing is added when there is no current project; otherwise the item is stored with
            // a path relative to the project folder.
            GetRelativePathToProjectFolder(path).Map(relPath =>
            {
                var item = new FileProjectItem(ProjectService.CurrentProject, type, relPath);
                item.CopyToOutputDirectory = copy;
                ProjectService.AddProjectItem(ProjectService.CurrentProject, item, true, true, true);
            });
        }

        private void EnableRanorexStudioLicensing()
        {
            // Sets a non-public static property of ElementEngine through reflection, since it
            // cannot be set from outside that type directly.
            typeof(ElementEngine).GetProperty("SepChar", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 'X', null);
        }

        private bool IsSubDirectoryOfProject(string directory)
        {
            var projectDir = CurrentProjectFolder;
            // Paths on different roots, such as different drives, cannot share a relative path, so
            // they are rejected before any comparison.
            if (!projectDir.HasValue || Path.GetPathRoot(projectDir.Value) != Path.GetPathRoot(directory))
            {
                return false;
            }

            // For project "C:\P", "C:\P\Data" gives "Data" and is accepted, while "C:\Other" gives
            // "..\Other" and is rejected.
            var relPath = FileUtility.GetRelativePath(projectDir.Value, directory);
            if (relPath != null && !relPath.StartsWith(".."))
            {
                return true;
            }
            return false;
        }

        private void OneTimeRegistrations(object sender, EventArgs args)
        {
            // Unsubscribing first makes these registrations happen only once, even if the
            // workbench is created again.
            WorkbenchSingleton.WorkbenchCreated -= OneTimeRegistrations;
            DebuggerService.RunWithDebuggerChanged += RaiseRunWithDebuggerChanged;
            System.Windows.Input.Keyboard.AddLostKeyboardFocusHandler(WorkbenchSingleton.MainWindow, RaiseKeyboardFocusChanged);
        }

        private void RaiseKeyboardFocusChanged(object sender, EventArgs args)
        {
            KeyboardFocusChanged?.Invoke(WorkbenchSingleton.Workbench, EventArgs.Empty);
        }

        private void RaiseRunWithDebuggerChanged(object sender, EventArgs args)
        {
            RunWithDebuggerChanged?.Invoke(null, EventArgs.Empty);
        }

        private void TryRefreshProjectBrowser(string path)
        {
            // A failed refresh is only logged, so a folder import whose project was already saved
            // is not reported as failed.
            try
            {
                ProjectUtil.UpdateProjectBrowserNodeCoalesced(path);
            }
            catch (Exception ex)
            {
                LoggingService.Warn("Failed to refresh project browser.", ex);
            }
        }
    }
}
