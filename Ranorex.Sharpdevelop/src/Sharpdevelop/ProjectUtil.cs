/*
 * Static helpers connect other IDE features to the project system and the project browser: adding,
 * creating and removing file items, building and launching projects, managing references, and
 * collecting file items by extension or metadata. Many entry points first check
 * WorkbenchSingleton.InvokeRequired and re-dispatch themselves to the GUI thread, so their work on
 * the project model and tree nodes runs there. Browser refreshes and project saves are coalesced:
 * callers add paths or projects to shared static queues, and a delayed GUI-thread callback drains
 * them. While RecRepoCodeGenerator reports Busy, browser updates are held back, and its
 * CodeGenComplete event, hooked in the static constructor, picks them up again. Launching a
 * project wraps the run in a StartProjectContext, which changes the project's AdditionalArguments
 * for that run and restores them on dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Project.Commands;
using Ranorex.Addins;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Src.Gui.Dialogs.CreateSolution;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// The class is not declared static, but every field and method in it is, so the queues and
    /// flags below are process-wide state shared by all callers.
    /// </summary>
    public class ProjectUtil
    {
        /// <summary>
        /// Scope object handed to RunSelectedStartUpProject. The constructor rewrites the project's
        /// AdditionalArguments for one run, and Dispose puts back the value captured before the
        /// change, so the project keeps its own arguments after the launch. A null project makes
        /// both the constructor and Dispose do nothing.
        /// </summary>
        private class StartProjectContext : IDisposable
        {
            private readonly CompilableProject compilableProject;

            /// <summary>
            /// Stays empty when the context was built for a null project; Dispose then never reads
            /// it.
            /// </summary>
            private readonly string oldArgs = string.Empty;

            public StartProjectContext(
                CompilableProject compilableProject,
                string additionalArguments)
            {
                this.compilableProject = compilableProject;
                if (compilableProject != null)
                {
                    // Captured before any change so Dispose can restore it, even when the
                    // maintenance-mode suffix is appended below.
                    this.oldArgs = compilableProject.AdditionalArguments;

                    // apply additional arguments
                    if (!string.IsNullOrEmpty(additionalArguments))
                    {
                        // A null or empty argument string leaves the project's own arguments in
                        // place, and EnableMaintenanceMode then appends to those instead.
                        compilableProject.AdditionalArguments = additionalArguments;
                    }

                    // check for maintenance mode
                    EnableMaintenanceMode(compilableProject);
                }
            }

            /// <summary>
            /// Restores the arguments captured in the constructor, undoing both the override and
            /// any appended " /m". Without this step the changed value would stay on the project,
            /// and each later launch with maintenance mode on would append another " /m".
            /// </summary>
            public void Dispose()
            {
                if (compilableProject != null)
                {
                    compilableProject.AdditionalArguments = oldArgs;
                }
            }

            /// <summary>
            /// Scans the workbench's open primary views for test-suite views whose file belongs to
            /// this project, that are not disposed, and whose editor exists, is not being disposed
            /// and has maintenance mode enabled. One such view is enough to append the suffix. The
            /// disposal checks keep views that are closing from counting.
            /// </summary>
            private static void EnableMaintenanceMode(CompilableProject compilableProject)
            {
                if (WorkbenchSingleton.Workbench.PrimaryViewContents.OfType<RxTestSuitePrimaryViewContent>()
                    .Any(tsv => compilableProject.IsFileInProject(tsv.PrimaryFileName) &&
                        !tsv.IsDisposed &&
                        tsv.TestSuiteEditor != null &&
                        !tsv.TestSuiteEditor.Disposing &&
                        tsv.TestSuiteEditor.MaintenanceModeEnabled))
                {
                    // Appended rather than assigned, so it follows any arguments set in the
                    // constructor; for example "x" becomes "x /m".
                    compilableProject.AdditionalArguments += " /m";
                }
            }
        }

        /// <summary>Base class for user code templates</summary>
        public abstract class CodeFileTemplate
        {
            #region singletons

            /// <summary>
            /// Shared instances used by AddNewUserCodeModule and AddNewUserCodeCollection. Equality
            /// goes by FileName rather than by reference.
            /// </summary>
            public static readonly CodeFileTemplate UserCodeCollection = new UserCodeCollectionFileTemplate();

            public static readonly CodeFileTemplate UserCodeModule = new UserCodeModuleFileTemplate();

            #endregion

            #region subclasses

            /// <summary>
            /// The private subclasses only supply the file name stem; code outside CodeFileTemplate
            /// reaches them through the two static fields above.
            /// </summary>
            private class UserCodeModuleFileTemplate : CodeFileTemplate
            {                
                protected override string FileNameWithoutExt
                {
                    get { return "UserCodeModule"; }
                }
            }

            private class UserCodeCollectionFileTemplate : CodeFileTemplate
            {                
                protected override string FileNameWithoutExt
                {
                    get { return "UserCodeCollection"; }
                }
            }

            #endregion

            #region fields

            /// <summary>
            /// Appended to FileNameWithoutExt to form FileName; for example "UserCodeModule" gives
            /// "UserCodeModule.xft".
            /// </summary>
            private static readonly string TemplateExtension = ".xft";

            #endregion

            #region properties

            /// <summary>File name including extension</summary>
            public string FileName
            {
                get
                {
                    return FileNameWithoutExt + TemplateExtension;
                }
            }

            /// <summary>File name without extension</summary>
            protected abstract string FileNameWithoutExt { get; }

            #endregion

            #region methods
            
            /// <summary>Converts to string.</summary>
            public override string ToString()
            {
                // Returns the file name because TryGetTemplateFile builds the template path from
                // ToString().
                return FileName;
            }

            
            /// <summary>Determines whether the specified object is equal to this instance.</summary>
            /// <param name="obj">The object to compare this instance with.</param>
            /// <returns><c>true</c> if the two objects are equal, otherwise;
            /// <c>false</c>.
            /// </returns>
            public override bool Equals(object obj)
            {
                CodeFileTemplate other = obj as CodeFileTemplate;
                // Two templates are equal when their file names match exactly, compared ordinally
                // and case-sensitively by string ==. Null or a non-template object gives false.
                return other != null && this.FileName == other.FileName;
            }

            
            /// <summary>Returns the hash.</summary>
            /// <returns>A hash code for the current <see cref="T:System.Object"/>.
            /// </returns>
            public override int GetHashCode()
            {
                // Hashes the same FileName that Equals compares, so equal templates produce equal
                // hash codes.
                return FileName.GetHashCode();
            }

            #endregion
        }

        #region props

        /// <summary>
        /// Loaded on first access of CSharpProjectIcon and then kept, so every later caller
        /// receives the same Image object.
        /// </summary>
        private static Image cSharpProjectIcon;

        public static Image CSharpProjectIcon
        {
            get
            {
                return cSharpProjectIcon ?? (cSharpProjectIcon = IconService.GetBitmap("ProjectC16"));
            }
        }

        private static Image vbNetProjectIcon;

        public static Image VBNETProjectIcon
        {
            get
            {
                return vbNetProjectIcon ?? (vbNetProjectIcon = IconService.GetBitmap("ProjectVB16"));
            }
        }

        private static Image pythonProjectIcon;

        public static Image PythonProjectIcon
        {
            get
            {
                // Python projects use the generic "Project16" bitmap rather than a
                // language-specific one.
                return pythonProjectIcon ?? (pythonProjectIcon = IconService.GetBitmap("Project16"));
            }
        }

        #endregion

        /// <summary>This fileset is used to count file system change events and postpone
        /// the actual update until all changes are processed.
        /// It's purpose is to avoid to many (potentially expected) events, 
        /// caused when copying or moving files.</summary>
        private static readonly HashSet<string> filesToRefresh = new HashSet<string>(
            StringComparer.OrdinalIgnoreCase);

        /// <summary>This fileset is used to count file system change events and postpone
        /// the actual update until all changes are processed.
        /// It's purpose is to avoid to many (potentially expected) events, 
        /// caused when copying or moving files.</summary>
        private static readonly HashSet<string> projectBrowserUpdateQueue = new HashSet<string>(
            StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keyed by project IdGuid, so queuing the same project several times before a drain leaves
        /// a single entry. Every access locks on the dictionary itself.
        /// </summary>
        private static readonly Dictionary<string, IProject> projectSaveQueue = new Dictionary
            <string, IProject>();

        /// <summary>
        /// Set under the projectBrowserUpdateQueue lock when a delayed directory update has been
        /// scheduled, and cleared once the queue has been drained. While it is set, further
        /// requests only add paths and do not schedule another callback.
        /// </summary>
        private static bool isProjectNodeUpdateQueued = false;

        /// <summary>
        /// Reset by each coalesced refresh request and set by the first delayed callback that
        /// actually refreshes, so the remaining callbacks from the same burst return early.
        /// Declared volatile because the flag is written by requesters and read by the delayed
        /// callback.
        /// </summary>
        private static volatile bool projectBrowserRefreshed = false;

        /// <summary>
        /// True from scheduling a delayed save until that save finishes; requests made in between
        /// only add to projectSaveQueue.
        /// </summary>
        private static bool inProjectSave = false;

        static ProjectUtil()
        {
            // Subscribes once, when the class is first used. When code generation finishes, the
            // file-node refreshes and directory updates that were held back during Busy are
            // processed.
            RecRepoCodeGenerator.Instance.CodeGenComplete += Instance_CodeGenComplete;
        }

        #region Methods

        #region Project Browser

        internal static ProjectBrowserControl ProjectBrowserControl
        {
            get
            {
                return ProjectBrowserPad.Instance.ProjectBrowserControl;
            }
        }

        /// <summary>
        /// Each call clears the flag and schedules a check 500 ms later. When several calls arrive
        /// together, the first check to run refreshes the view and the others find the flag set.
        /// Example: calls at 0, 100 and 200 ms give checks at about 500, 600 and 700 ms, but only
        /// one RefreshView.
        /// </summary>
        public static void RefreshProjectBrowserCoalesced()
        {
            projectBrowserRefreshed = false;
            WorkbenchSingleton.SafeThreadAsyncCall(500, RefreshProjectBrowserCoalescedInternal);
        }

        private static void RefreshProjectBrowserCoalescedInternal()
        {
            if (projectBrowserRefreshed)
            {
                return;
            }

            // While code generation is busy, the refresh is pushed back by issuing a new request,
            // which reschedules the check 500 ms later; this repeats until the generator is idle.
            if (RecRepoCodeGenerator.Instance.Busy)
            {
                RefreshProjectBrowserCoalesced();
                return;
            }

            // Set before RefreshView so that later callbacks from the same burst skip the refresh.
            projectBrowserRefreshed = true;
            ProjectBrowserControl.RefreshView();
        }

        /// <summary>
        /// Thin entry point that passes no template. It returns null when the project or file name
        /// is missing, or when a named owner file is not in the project; see
        /// AddFileItemToProjectBrowserImpl.
        /// </summary>
        public static FileProjectItem AddFileItemToProjectBrowser(
            IProject project,
            string fileName,
            string dependentUponFileName,
            string metadataTagName = null,
            bool isLink = false)
        {
            return AddFileItemToProjectBrowserImpl(project, fileName, dependentUponFileName, metadataTagName, null, isLink);
        }

        /// <summary>
        /// Template-based variant: the template's item properties are applied and a file-created
        /// event is raised for the added file. No dependency is set.
        /// </summary>
        public static FileProjectItem AddItemFromTemplateToProjectBrowser(
            IProject project,
            string fileName,
            FileDescriptionTemplate fileDescriptionTemplate)
        {
            return AddFileItemToProjectBrowserImpl(project, fileName, null, null, fileDescriptionTemplate);
        }

        /// <summary>
        /// Shows the create-file dialog for template ft and, only when the user confirms, adds each
        /// file the dialog model reports as created. Every created file is added with the
        /// template's first file description, so all of them receive that description's item
        /// properties. Returns an empty list on cancel or when the template has no file
        /// descriptions.
        /// </summary>
        public static IList<FileProjectItem> AddNewProjectItems(FileTemplate ft, IProject project, string basePath)
        {
            IList<FileProjectItem> items = new List<FileProjectItem>();

            var model = new CreateFileViewModel(project, basePath, ft);
            var dlg = CreateFileView.CreateNewFileDialog(model, WorkbenchSingleton.MainWindow);

            bool? dialogResult = dlg.ShowDialog();

            // dialogResult is a nullable bool, and closing the dialog without a result gives null,
            // which is treated like cancel. The Count check guards the [0] index below.
            if (dialogResult != null && dialogResult == true && ft.FileDescriptionTemplates.Count > 0)
            {
                foreach (var createdFile in model.CreatedFiles)
                {
                    var item = AddFileItemToProjectBrowserImpl(project,
                                                           createdFile.Key,
                                                           dependentUponFileName: null,
                                                           metadataTagName: null,
                                                           fileDescriptionTemplate: ft.FileDescriptionTemplates[0]);
                    // Files the add step rejects (null) are left out of the result, and the
                    // remaining files are still added.
                    if (item != null)
                    {
                        items.Add(item);
                    }
                }
            }

            return items;

        }

        /// <summary>Updates the dependency information of a file project item so that it
        /// depends upon the owner file project item.</summary>
        /// <returns>True if anything changed</returns>
        public static bool UpdateFileDependencyInfo(FileProjectItem ownerFpi, FileProjectItem dependentFpi, string metadataTagName)
        {
            // Only real changes set the flag, so a caller can skip saving when the dependency
            // already matches.
            bool changed = false;

            if (dependentFpi != null && ownerFpi != null)
            {
                string ownerGuid = ownerFpi.IdGuid;
                // The dependency is recorded two ways: by the owner's IdGuid and by its bare file
                // name. For example, an owner at "C:\p\Sub\Main.cs" gives DependentUpon "Main.cs".
                string ownerName = Path.GetFileName(ownerFpi.FileName);
                if (dependentFpi.DependentUponID != ownerGuid)
                {
                    dependentFpi.DependentUponID = ownerGuid;
                    changed = true;
                }
                if (dependentFpi.DependentUpon != ownerName)
                {
                    dependentFpi.DependentUpon = ownerName;
                    changed = true;
                }
                if (dependentFpi.IsLink && !dependentFpi.HasMetadata("Link"))
                {
                    // A linked dependent without Link metadata is placed in the owner's virtual
                    // folder under its own file name. For example, owner virtual name
                    // "Sub\Main.cs" and Include "..\Shared\Main.Designer.cs" give Link
                    // "Sub\Main.Designer.cs". This branch does not set changed.
                    dependentFpi.SetEvaluatedMetadata("Link", Path.Combine(Path.GetDirectoryName(ownerFpi.VirtualName), Path.GetFileName(dependentFpi.Include)));
                }
                // The extra tag is added only when absent, always with the value "true"; an
                // existing tag keeps its value.
                if (!string.IsNullOrEmpty(metadataTagName) && !dependentFpi.HasMetadata(metadataTagName))
                {
                    dependentFpi.SetMetadata(metadataTagName, "true");
                    changed = true;
                }
            }

            return changed;
        }

        /// <summary>
        /// Called off the GUI thread, it reruns itself there through SafeThreadFunction and returns
        /// that run's result. On the GUI thread it brings the project browser pad to the front and
        /// creates the file from the template.
        /// </summary>
        public static FileProjectItem CreateAndAddFileToProjFromTemplate(
            IProject currentProj,
            FileTemplate template,
            String subFolder)
        {
            if (WorkbenchSingleton.InvokeRequired)
            {
                return WorkbenchSingleton.SafeThreadFunction(() =>
                {
                    return CreateAndAddFileToProjFromTemplate(currentProj, template, subFolder);
                });
            }

            WorkbenchSingleton.Workbench.GetPad(typeof(ProjectBrowserPad)).BringPadToFront();

            return CreateFileFromTemplate(currentProj, template, subFolder);
        }

        /// <summary>
        /// Flattens the file items of every project in the solution, in project order and then item
        /// order; non-file items such as references are skipped.
        /// </summary>
        public static FileProjectItem[] GetFileProjectItems(Solution solution)
        {
            List<FileProjectItem> fileList = new List<FileProjectItem>();

            // Check if a file could be dependent upon this file
            foreach (IProject project in solution.Projects)
            {
                foreach (ProjectItem projectItem in project.Items)
                {
                    FileProjectItem fileProjectItem = projectItem as FileProjectItem;
                    if (fileProjectItem != null)
                    {
                        fileList.Add(fileProjectItem);
                    }
                }
            }

            return fileList.ToArray();
        }

        /// <summary>Determines whether the specified file name is the project root.</summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="project">The project.</param>
        public static bool IsFileInProjectRoot(string fileName, IProject project)
        {
            // Plain string comparison of the project directory with the file's directory. It is
            // true only for files directly in the root, not in subfolders, and a difference in
            // casing makes it false.
            return project.Directory == Path.GetDirectoryName(fileName);
        }

        /// <summary>
        /// Returns the first file item, in list order, that carries the metadata tag, or null when
        /// none does; the tag's value is not examined.
        /// </summary>
        public static FileProjectItem GetFileProjectItemForMetadata(IList<ProjectItem> prjItemsToCheck,
                                                                    string metaData)
        {
            FileProjectItem retItem = null;
            foreach (ProjectItem projItem in prjItemsToCheck)
            {
                FileProjectItem fileProjectItem = projItem as FileProjectItem;
                if (fileProjectItem != null && fileProjectItem.HasMetadata(metaData))
                {
                    retItem = fileProjectItem;
                    break;
                }
            }
            return retItem;
        }

        /// <summary>
        /// Restricts the search to the code files that ProjectService relates to primaryFileName
        /// within prj, then applies the first-match search above to that list.
        /// </summary>
        public static FileProjectItem GetFileProjectItemForMetadata(IProject prj, string primaryFileName,
                                                                    string metaData)
        {
            List<ProjectItem> prjItemsToCheck = new List<ProjectItem>();
            ProjectService.GetRelatedCodeFiles(prj, primaryFileName, prjItemsToCheck);

            return GetFileProjectItemForMetadata(prjItemsToCheck, metaData);
        }

        /// <summary>
        /// Empty when no solution is open. Otherwise it returns the test-suite items of all
        /// projects in sequence, and SelectMany defers collecting them until the result is
        /// enumerated.
        /// </summary>
        public static IEnumerable<FileProjectItem> GetTestSuites()
        {
            Solution solution = ProjectService.OpenSolution;
            if (solution == null)
            {
                return Enumerable.Empty<FileProjectItem>();
            }

            return solution.Projects.SelectMany(p => p.GetTestSuites());
        }

        /// <summary>Returns the list of file ProjectItems of a project filtered by requested file extension.</summary>
        /// <param name="extension">File extension string (with leading '.')</param>
        /// <param name="project">The project.</param>
        public static IList<FileProjectItem> GetFileProjectItemsByExtension(CaseInsensitiveString extension, IProject project)
        {
            // The wrapper is turned into a plain string and compared with OrdinalIgnoreCase, so
            // ".CS" matches ".cs". Results are sorted by full file name.
            var ext = extension.ToString();

            return project
                .Items
                .OfType<FileProjectItem>()
                .Where(f => Path.GetExtension(f.FileName).Equals(ext, StringComparison.OrdinalIgnoreCase))
                .OrderBy(fpi => fpi.FileName)
                .ToList();
        }

        /// <summary>
        /// Solution-wide variant: projects are ordered by name, null entries are skipped, and each
        /// project's matches are appended. The result is therefore grouped by project and sorted
        /// within each group. No open solution gives an empty list.
        /// </summary>
        public static List<FileProjectItem> GetFileProjectItemsByExtension(CaseInsensitiveString extension)
        {
            List<FileProjectItem> projectFiles = new List<FileProjectItem>();

            var projInOrder = new List<IProject>();
            if (ProjectService.OpenSolution != null)
            {
                var projects = ProjectService.OpenSolution.Projects.OrderBy((p) => p.Name);
                foreach (var project in projects)
                {
                    if (project != null)
                    {
                        projInOrder.Add(project);
                    }
                }                
            }

            if (projInOrder.Count > 0)
            {
                foreach (IProject project in projInOrder)
                {
                    projectFiles.AddRange(GetFileProjectItemsByExtension(extension, project));
                }
            }

            return projectFiles;
        }

        #endregion

        /// <summary>
        /// The loop returns on its first iteration, giving the first project in the solution's
        /// enumeration order, or null for a solution without projects.
        /// </summary>
        public static IProject GetFirstProject(Solution solution)
        {
            foreach (IProject proj in solution.Projects)
            {
                return proj;
            }

            // could not find a single project
            return null;
        }

        #region Add Reference

        /// <summary>
        /// Picks a project and destination, refuses projects that are not startable with an error
        /// message, loads testsuite.xft from Templates\Files under the directory returned by
        /// SharpDevelopHelper.GetAlvoViaDir, and hands it to the create-file dialog. Every failure
        /// path returns an empty list rather than null.
        /// </summary>
        public static IEnumerable<FileProjectItem> AddNewTestSuite()
        {
            IProject project;
            string destinationPath;
            GetProjectAndDestinationPath(out project, out destinationPath);

            // When no solution is open or no destination is chosen, GetProjectAndDestPathImpl
            // leaves project null, so the project check also covers the case where destinationPath
            // is empty.
            if (project == null ||
                destinationPath == null)
            {
                return new List<FileProjectItem>();
            }

            if (!project.IsStartable)
            {
                MessageService.ShowError(StringParser.Parse("${res:Ranorex.SharpDevelop.AddingTestSuiteNotAllowed}"));
                return new List<FileProjectItem>();
            }

            string templatePath = SharpDevelopHelper.GetAlvoViaDir()
                                  + "\\Templates\\Files\\testsuite.xft";

            FileTemplate ft = null;
            try
            {
                ft = new FileTemplate(templatePath);
            }
            catch (Exception e)
            {
                MessageService.ShowError(
                    String.Format(StringParser.Parse("${res:Ranorex.SharpDevelop.TemplateFileLoadErrorMessage}"),
                                  templatePath, e.Message));
            }

            // A template that fails to load has already been reported with its path and the error
            // message, and ft is still null, so an empty result is returned.
            if (ft == null)
            {
                return new List<FileProjectItem>();
            }

            return AddNewProjectItems(ft, project, destinationPath);
        }

        /// <summary>
        /// Creates an empty file at the path TestSequenceUtil chooses for the project and registers
        /// it while the creation handle is open. File.Create replaces an existing file at that path
        /// with an empty one. The item is then set as Content and always copied to the output
        /// directory.
        /// </summary>
        public static FileProjectItem AddNewTestSequence(IProject project)
        {
            AbsoluteFilePath testSequencePath = TestSequenceUtil.GetFile(project.ToData());
            FileProjectItem item;
            using (File.Create(testSequencePath.Value))
            {
                item = AddFileItemToProjectBrowser(project, testSequencePath.Value, null);
            }

            item.BuildAction = "Content";
            item.CopyToOutputDirectory = CopyToOutputDirectory.Always;
            return item;
        }

        /// <summary>
        /// Thin wrapper that selects the user-code-module template singleton.
        /// </summary>
        public static IList<FileProjectItem> AddNewUserCodeModule()
        {
          return AddNewCodeModule(CodeFileTemplate.UserCodeModule);
        }

        /// <summary>
        /// Thin wrapper that selects the user-code-collection template singleton.
        /// </summary>
        public static IList<FileProjectItem> AddNewUserCodeCollection()
        {
          return AddNewCodeModule(CodeFileTemplate.UserCodeCollection);
        }  

        /// <summary>
        /// Resolves the project and destination, possibly through a selection dialog, loads the
        /// language-specific template named by fileTemplate, and runs the create-file dialog. When
        /// the RxIndentCode option is set and something was created, only the first created file is
        /// opened, formatted for the project's language and saved. Returns an empty list when no
        /// project, destination or template is available.
        /// </summary>
        public static IList<FileProjectItem> AddNewCodeModule(CodeFileTemplate fileTemplate)
        {
            IProject project;
            string destinationPath;
            GetAddModuleProjectAndDestPath(out project, out destinationPath);

            IList<FileProjectItem> retItems = new List<FileProjectItem>();
            if (project == null || destinationPath == null)
            {                
                return retItems;
            }

            // The Opt has no value when the project's language has no template folder or when the
            // template fails to load; in the latter case an error has already been shown.
            Opt<FileTemplate> oFt = GetFileTemplateFromProject(project, fileTemplate);
            if (oFt.HasValue)
            {
                retItems = ProjectUtil.AddNewProjectItems(oFt.Value, project, destinationPath);

                if(AlvoViaOptions.RxIndentCode && retItems.Count > 0)
                {
                    // The file is opened first because formatting works on the editor's document.
                    // If no view or text editor is obtained, the file stays as the template
                    // produced it.
                    IViewContent viewContent = FileService.OpenFile(retItems[0].FileName, false);
                    if (viewContent != null)
                    {
                        ITextEditorProvider textEditor = CodeGenUtil.GetTextEditorFromOpenFile(retItems[0].FileName);
                        if (textEditor != null)
                        {
                            CodeGenLanguage codeLang = CodeGenUtil.MapLanguageToCodeGenLanguage(project.Language);
                            CodeGenUtil.FormatDocument(codeLang, textEditor.GetDocumentForFile(viewContent.PrimaryFile));
                            
                            // Writes the formatted document back so the file on disk matches the
                            // view.
                            ICSharpCode.SharpDevelop.Commands.SaveFile.Save(viewContent.PrimaryFile);
                        }
                    }
                }
            }
            return retItems;
        }

        /// <summary>
        /// Same lookup as GetProjectAndDestinationPath, but with the module-specific destination
        /// rule, which also asks through a dialog when the single project already contains folders.
        /// </summary>
        public static void GetAddModuleProjectAndDestPath(out IProject          project,
                                                          out string destinationPath)
        {
            GetProjectAndDestPathImpl(GetAddModuleDestPath, out project, out destinationPath);
        }

        /// <summary>
        /// With exactly one project in the solution, its directory is used without asking;
        /// otherwise a selection dialog supplies the path.
        /// </summary>
        public static void GetProjectAndDestinationPath(out IProject project, out string destinationPath)
        {
            GetProjectAndDestPathImpl(GetProjectDestPath, out project, out destinationPath);
        }

        /// <summary>
        /// Returns an identifier for a tree node. File nodes give their item's IdGuid. Plain
        /// directory nodes give their folder item's IdGuid, or their relative path when they have
        /// no item. Project nodes give the project's IdGuid. Any other node, or null, gives null.
        /// </summary>
        public static CaseInsensitiveString GetGuidByProjectBrowserNode(AbstractProjectBrowserTreeNode node)
        {
            if (node != null)
            {
                FileNode fileNode = node as FileNode;
                if (fileNode != null && fileNode.ProjectItem != null)
                {
                    return fileNode.ProjectItem.IdGuid;
                }

                DirectoryNode dirNode = node as DirectoryNode;
                // Exact type check: subclasses of DirectoryNode, including project nodes, skip
                // this branch and reach the project check below.
                if (dirNode != null && dirNode.GetType() == typeof(DirectoryNode))
                {
                    // exclude History nodes
                    if (dirNode.ProjectItem != null)
                    {
                        return dirNode.ProjectItem.IdGuid;
                    }
                    else
                    {
                        return dirNode.RelativePath;    // directory name
                    }
                }

                // Make sure this is not a SolutionINode
                if (dirNode is ProjectNode && dirNode.Project != null)
                {
                    return dirNode.Project.IdGuid;
                }
            }

            return null;
        }

        /// <summary>
        /// Maps a project language name to its template subfolder; "C#" becomes "CSharp". Any other
        /// language returns null, which makes TryGetTemplateFile fail.
        /// </summary>
        public static string GetLanguageTemplateFolderName(string language)
        {
            if (language == "C#")
            {
                return "CSharp";
            }

            if (language == "VBNet")
            {
                return "VBNet";
            }

            if (language == "Python")
            {
                return "Python";
            }

            return null;
        }

        /// <summary>
        /// Covers the same three languages as the template folders; other languages get a null
        /// icon.
        /// </summary>
        public static Image GetProjectIcon(IProject project)
        {
            Image icon = null;
            if (project.Language == "C#")
            {
                icon = CSharpProjectIcon;
            }
            else if (project.Language == "VBNet")
            {
                icon = VBNETProjectIcon;
            }
            else if (project.Language == "Python")
            {
                icon = PythonProjectIcon;
            }

            return icon;
        }

        /// <summary>
        /// A project reference wins when referenceTo is set. Otherwise a file reference is built,
        /// with the name without extension as Include and a HintPath relative to the project
        /// directory. For example, project dir "C:\p" and file "C:\lib\A.dll" give Include "A" and
        /// HintPath "..\lib\A.dll". With neither, null is returned. The item is not added to the
        /// project here.
        /// </summary>
        public static ReferenceProjectItem CreateReferenceItem(IProject project, IProject referenceTo, string fileName = null)
        {
            ReferenceProjectItem item = null;
            if (referenceTo != null)
            {
                item = new ProjectReferenceProjectItem(project, referenceTo);
            }
            else if (fileName != null)
            {
                item = new ReferenceProjectItem(project)
                {
                    Include = Path.GetFileNameWithoutExtension(fileName),
                    HintPath = GetRelativePath(project.Directory, fileName)
                };
            }

            return item;
        }

        /// <summary>
        /// Adds the item and saves the project immediately, unlike the add-file path, which only
        /// schedules a coalesced save.
        /// </summary>
        public static void AddItemToProject(IProject project, ProjectItem projectItem)
        {
            ProjectService.AddProjectItem(project, projectItem);
            project.Save();
        }

        /// <summary>
        /// Only items that are ProjectReferenceProjectItem are considered, and their FileName is
        /// compared with the given item's by exact string equality.
        /// </summary>
        public static bool IsReferenceInProject(IProject project, ReferenceProjectItem referenceProjectItem)
        {
            foreach (ProjectItem item in project.Items)
            {
                ReferenceProjectItem prjRef = item as ProjectReferenceProjectItem;
                if (prjRef != null && prjRef.FileName == referenceProjectItem.FileName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Adds a new assembly reference to project.</summary>
        /// <param name="project">The project.</param>
        /// <param name="fileName">Name of the file.</param>
        public static void AddAssemblyReferenceToProject(IProject project, string fileName)
        {
            // Builds the same file reference as CreateReferenceItem's file branch, then adds it
            // and saves the project at once.
            ReferenceProjectItem item = new ReferenceProjectItem(project)
            {
                Include = Path.GetFileNameWithoutExtension(fileName),
                HintPath = GetRelativePath(project.Directory, fileName)
            };
            ProjectService.AddProjectItem(project, item);
            project.Save();
        }

        /// <summary>
        /// Updates the parser's view of a reference: the reference's project content is linked into
        /// the consuming project's content, the referenced contents' own references are optionally
        /// reinitialised, and the reference's content is refreshed. Any exception is shown to the
        /// user instead of propagating.
        /// </summary>
        public static void AddReference(ReferenceProjectItem reference, bool updateInterDependencies)
        {
            try
            {
                IProjectContent projectContent = AssemblyParserService.GetProjectContentForReference(reference);
                
                IProjectContent consumerContent = ParserService.GetProjectContent(reference.Project);
                if (projectContent != null && consumerContent != null)
                {
                    consumerContent.AddReferencedContent(projectContent);
                }
                if (updateInterDependencies)
                {
                    // Makes each reflection-loaded content that projectContent references rebuild
                    // its references.
                    UpdateReferenceInterDependencies(projectContent);
                }

                AssemblyParserService.RefreshProjectContentForReference(reference);

            }
            catch (Exception ex)
            {
                ICSharpCode.Core.MessageService.ShowException(ex);
            }
        }

        #endregion

        /// <summary>
        /// Runs the project through the start-up runner with a factory, so each run is wrapped in a
        /// StartProjectContext carrying additionalArguments. A project that is not a
        /// CompilableProject yields a context that does nothing.
        /// </summary>
        public static void ExecuteProject(IProject project, bool withDebugger, string additionalArguments)
        {
            RunSelectedStartUpProject.Run(
                project,
                withDebugger,
                prj => new StartProjectContext(prj as CompilableProject, additionalArguments));
        }

        /// <summary>
        /// Builds the current project, or the whole solution when no project is current, and does
        /// not return until BuildComplete fires. While waiting it pumps window messages with
        /// Application.DoEvents. Throws RanorexException when the build reports errors.
        /// </summary>
        public static void BuildBeforeExecute()
        {
            AbstractBuildMenuCommand builder = (ProjectService.CurrentProject == null)
                                               ? (AbstractBuildMenuCommand) new BuildSolutionBeforeExecute()
                                               : new BuildProjectBeforeExecute(ProjectService.CurrentProject);
            bool isBuildRunning = true;
            // The handler clears a captured local. It is attached before Run so that a build that
            // completes immediately is not missed.
            builder.BuildComplete += (a, b) => { isBuildRunning = false; };
            builder.Run();
            // Loops until the handler has run; there is no timeout.
            while (isBuildRunning)
            {
                Application.DoEvents();
            }
            // Only errors fail the call; warnings are ignored.
            if (builder.LastBuildResults.ErrorCount > 0)
            {
                throw new RanorexException("This solution has build errors." +
                                           "\r\n\r\n" +
                                           "Please correct all build errors, before trying to run the recording.");
            }
        }

        /// <summary>
        /// A null fileName does nothing.
        /// </summary>
        public static void OpenRelatedCodeFiles(string fileName)
        {
            // open *all* code files with the same name - this allows the user to use the
            // partial class feature to provide missing useful overrides :)
            if (fileName != null)
            {
                foreach (string file in ProjectService.GetRelatedCodeFiles(fileName))
                {
                    FileService.OpenFile(file);
                }
            }
        }

        /// <summary>
        /// Adds the file to the pending set and tries to process it at once. While code generation
        /// is busy, the file stays pending until CodeGenComplete triggers processing.
        /// </summary>
        internal static void RefreshProjectBrowserFileNode(string fileName)
        {
            filesToRefresh.Add(fileName);
            RefreshProjectBrowserFileNodesInternal();
        }

        /// <summary>
        /// When generation ends, both the pending file-node refreshes and the queued directory
        /// updates are processed, including those held back while it was busy.
        /// </summary>
        private static void Instance_CodeGenComplete(object sender, CodeGenCompleteArgs e)
        {
            RefreshProjectBrowserFileNodesInternal();
            UpdateProjectBrowserNodeCoalescedInternal();
        }

        /// <summary>
        /// Processes pending file names on the GUI thread. It snapshots and clears the set, walks
        /// every file node under the solution node, and for each pending file queues a coalesced
        /// update of its enclosing directory instead of refreshing nodes one by one. Each parent or
        /// directory is queued at most once per pass, tracked in updatedNodes. File nodes without a
        /// tree parent are refreshed directly.
        /// </summary>
        private static void RefreshProjectBrowserFileNodesInternal()
        {
            if (RecRepoCodeGenerator.Instance.Busy)
            {
                return;
            }

            if (WorkbenchSingleton.InvokeRequired)
            {
                // Re-dispatches to the GUI thread, where the busy check runs again before any
                // work.
                WorkbenchSingleton.SafeThreadCall(RefreshProjectBrowserFileNodesInternal);
                return;
            }

            // The copy uses FileUtility's file-name comparer for the lookups below. Clearing the
            // shared set right away lets new requests collect for the next pass.
            HashSet<string> filesToRefreshCopy = new HashSet<string>(filesToRefresh, FileUtility.EqualFileNameComparer);
            filesToRefresh.Clear();

            HashSet<AbstractProjectBrowserTreeNode> updatedNodes = new HashSet<AbstractProjectBrowserTreeNode>();
            // ToList materialises the traversal before any update is queued. With no solution node
            // the result is null, which falls back to an empty sequence below.
            IEnumerable<FileNode> fileNodes = ProjectBrowserPad.Instance.SolutionNode?.Traverse().OfType<FileNode>().ToList();
            foreach(FileNode fn in (fileNodes ?? Enumerable.Empty<FileNode>())
                .Where(node => filesToRefreshCopy.Contains(node.FileName) &&
                       !updatedNodes.Contains(node)))
            {
                updatedNodes.Add(fn);

                // This is faster than performing a FindFile on the project browser control, which leads to an expensive
                // call to ProjectService.GetProject and then IProject.FindFile. We get away with doing this as we know we have 
                // found the right file node.
                AbstractProjectBrowserTreeNode parent = fn.Parent as AbstractProjectBrowserTreeNode;
                if (parent != null)
                {
                    if (!updatedNodes.Contains(parent))
                    {
                        updatedNodes.Add(parent);
                        // A parent that is a directory node is queued by its own path. For any
                        // other kind of parent, the nearest enclosing directory node is queued
                        // instead and marked as handled.
                        DirectoryNode dir = parent as DirectoryNode;
                        if (dir != null)
                        {
                            UpdateProjectBrowserNodeCoalesced(dir.Directory);
                        }
                        else
                        {
                            DirectoryNode parentDir = parent.ParentDirectory;
                            if (parentDir != null)
                            {
                                updatedNodes.Add(parentDir);
                                UpdateProjectBrowserNodeCoalesced(parentDir.Directory);
                            }
                        }
                    }
                }
                else
                {
                    // A file node without a tree parent cannot be reached through a directory
                    // update, so it is refreshed on its own.
                    fn.Refresh();
                }
            }
        }

        /// <summary>
        /// This method queues up the directory to update in the project browser. 
        /// Directory updating is deferred. Use this when file contents contained
        /// in the directory are changed.
        /// 
        /// This should be more efficient than using project browser node searches.
        /// </summary>
        /// <param name="basePath">The directory that should be updated</param>
        internal static void UpdateProjectBrowserNodeCoalesced(string basePath)
        {
            lock (projectBrowserUpdateQueue)
            {
                // Keeps the queue minimal. If a queued path is a base directory of basePath,
                // nothing is added; otherwise every queued path inside basePath is removed and
                // basePath is added. Example: with "C:\p\A" queued, adding "C:\p\A\B" changes
                // nothing, while adding "C:\p" replaces "C:\p\A" with "C:\p".
                if (!projectBrowserUpdateQueue.Any(p => FileUtility.IsBaseDirectory(p, basePath)))
                {
                    string match;
                    // Removes one contained path per scan, because a HashSet cannot be modified
                    // while it is being enumerated.
                    while((match = projectBrowserUpdateQueue.FirstOrDefault(
                               p => FileUtility.IsBaseDirectory(basePath, p)))
                        != null)
                    {
                        projectBrowserUpdateQueue.Remove(match);
                    }

                    projectBrowserUpdateQueue.Add(basePath);
                }

                // If a callback is already pending or generation is busy, the path stays queued
                // for that callback or for CodeGenComplete.
                if (isProjectNodeUpdateQueued || RecRepoCodeGenerator.Instance.Busy)
                {
                    return;
                }

                isProjectNodeUpdateQueued = true;
            }

            // Scheduled outside the lock; the callback runs about 500 ms later on the GUI thread
            // and drains every path queued by then.
            WorkbenchSingleton.SafeThreadAsyncCall(500, UpdateProjectBrowserNodeCoalescedInternal);
        }

        #region Remove Reference

        /// <summary>
        /// On the GUI thread, removes the item from its project and queues the project for saving.
        /// For non-linked items it also removes the file itself through FileService. A null item
        /// does nothing, and failures are logged rather than thrown.
        /// </summary>
        internal static void RemoveFileProjectItem(FileProjectItem projectFile)
        {
            if (WorkbenchSingleton.InvokeRequired && projectFile != null)
            {
                WorkbenchSingleton.SafeThreadCall<FileProjectItem>(RemoveFileProjectItem, projectFile);
                return;
            }

            if (projectFile != null)
            {
                try
                {
                    ProjectService.RemoveProjectItem(projectFile.Project, projectFile);
                    // Only queued: no coalesced save is scheduled here, so the project is written
                    // when something later drains projectSaveQueue.
                    QueueProjectForSave(projectFile.Project);

                    if (!projectFile.IsLink)
                    {
                        FileService.RemoveFile(projectFile.FileName, false);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Chooses the new file's full path and publishes it through the global FileCreation
        /// string-parser properties, which later StringParser.Parse calls on template names and
        /// content read. It must run before the template files are expanded, and it overwrites
        /// whatever an earlier creation left in those properties.
        /// </summary>
        internal static void ParseTemlate(IProject         iproject,
                                          FileTemplate     template,
                                          string subFolder,
                                          out string fileName)
        {
            fileName = null;

            // The subfolder is appended as given after the directory and a backslash, so it needs
            // its own trailing separator for the file to land inside it. For example, "C:\p" and
            // "Tests\" give "C:\p\Tests\".
            string currentDirectory = iproject.Directory + "\\";
            if (subFolder != "")
            {
                currentDirectory += subFolder;
            }

            // Set before the name is generated, because GenerateCurrentFileName expands the
            // template's default name with these properties.
            StringParserPropertyContainer.FileCreation["ProjectName"] = iproject.Name;

            fileName = currentDirectory + GenerateCurrentFileName(iproject, template, currentDirectory);
            // The namespace is derived from the file's location within the project.
            StringParserPropertyContainer.FileCreation["StandardNamespace"] = CodeGenUtil.GetRelativeNamespaceFromFilename(iproject, fileName);
            StringParserPropertyContainer.FileCreation["FullName"] = fileName;
            StringParserPropertyContainer.FileCreation["FileName"] = Path.GetFileName(fileName);
            StringParserPropertyContainer.FileCreation["FileNameWithoutExtension"] = Path.GetFileNameWithoutExtension(fileName);
            StringParserPropertyContainer.FileCreation["Extension"] = Path.GetExtension(fileName);
            StringParserPropertyContainer.FileCreation["Path"] = Path.GetDirectoryName(fileName);
            // The file name without extension is first made a valid identifier and then passed to
            // StringTools2.UpCaseFirst; for example "my test-1" becomes "my_test_1" before that
            // call.
            StringParserPropertyContainer.FileCreation["ClassName"] = StringTools2.UpCaseFirst(GenerateValidClassOrNamespaceName(Path.GetFileNameWithoutExtension(fileName), false));

        }

        #region Helpers

        /// <summary>
        /// True for file, project and directory nodes that are backed by a project item, and for
        /// the solution node. Any other node, or one without an item, gives false.
        /// </summary>
        internal static bool IsNodeInProject(AbstractProjectBrowserTreeNode node)
        {
            FileNode fNode = node as FileNode;
            if (fNode != null && fNode.ProjectItem != null)
            {
                return true;
            }

            ProjectNode pNode = node as ProjectNode;
            if (pNode != null && pNode.ProjectItem != null)
            {
                return true;
            }

            DirectoryNode dNode = node as DirectoryNode;
            if (dNode != null && dNode.ProjectItem != null)
            {
                return true;
            }

            if (node is SolutionNode)
            {
                return true;
            }

            return false;
        }

        internal static ProjectNode GetProjectNode(IProject iProject)
        {
            return ProjectBrowserControl.FindProjectNode(iProject);
        }

        /// <summary>
        /// Defaults: the base path is taken from the output assembly's folder, and copy-local is
        /// respected.
        /// </summary>
        internal static IList<string> GetProjectAssemblyReferenceList(IProject project, bool useAbsolutePath)
        {
            return GetProjectAssemblyReferenceList(project, useAbsolutePath, null, true);
        }

        /// <summary>
        /// Builds a sorted list of referenced assembly paths. Project references resolve to the
        /// referenced project's output assembly, and other references use their file name, made
        /// relative to basePath when relative paths are requested and a hint path exists.
        /// Assemblies that TestModuleActivator.IsSystemOrRanorexAssembly flags are left out.
        /// </summary>
        internal static IList<string> GetProjectAssemblyReferenceList(IProject project, bool useAbsolutePath, string basePath, bool considerCopyLocal)
        {
            List<string> referenceList = new List<string>();

            if (basePath == null)
            {
                // Defaults to the folder of the project's output assembly, so relative paths are
                // measured from where the built assembly is placed.
                basePath = Path.GetDirectoryName(project.OutputAssemblyFullPath);
            }

            foreach (ProjectItem item in project.Items)
            {
                if (item is ReferenceProjectItem && !item.IsDisposed)
                {
                    ReferenceProjectItem reference = (ReferenceProjectItem)item;
                    string fileName = null;

                    if (reference is ProjectReferenceProjectItem)
                    {
                        IProject referencedProject = ProjectService.GetProject(reference.FileName);
                        if (referencedProject != null && !String.IsNullOrEmpty(referencedProject.OutputAssemblyFullPath))
                        {
                            fileName = useAbsolutePath ? referencedProject.OutputAssemblyFullPath : GetRelativePath(basePath, referencedProject.OutputAssemblyFullPath);
                        }                        
                    }
                    
                    // Example: basePath "C:\p\bin\Debug" and a hinted reference at
                    // "C:\p\lib\A.dll" give "..\..\lib\A.dll".
                    if (fileName == null && !useAbsolutePath && !String.IsNullOrEmpty(reference.HintPath) && !String.IsNullOrEmpty(reference.FileName))
                    {
                        fileName = GetRelativePath(basePath, reference.FileName);
                    }

                    // Used when no earlier rule produced a path, which covers every absolute-path
                    // request for references that are not project references.
                    if(fileName == null)
                    {
                        fileName = reference.FileName;
                    }

                    // Copy-local references are reduced to the bare name when relative paths are
                    // wanted; for example "..\..\lib\A.dll" becomes "A.dll".
                    if (considerCopyLocal && !useAbsolutePath && reference.CopyLocal)
                    {
                        fileName = Path.GetFileName(fileName);
                    }

                    if (fileName != null)
                    {
                        if (!Ranorex.Core.Testing.TestModuleActivator.IsSystemOrRanorexAssembly(fileName))
                        {
                            referenceList.Add(fileName);
                        }
                    }
                }
            }

            // Sorted with the default string comparer, so the order does not follow item order in
            // the project.
            referenceList.Sort();
            return referenceList;
        }

        /// <summary>
        /// Asserts that it is called on the GUI thread. It then closes every view, closes the
        /// solution, reloads it from fileName, and reopens the files SourceControlFileWatch
        /// remembers.
        /// </summary>
        internal static void ReloadSolution(string fileName)
        {
            WorkbenchSingleton.AssertMainThread();

            WorkbenchSingleton.SafeThreadCall(() =>
            {
                // close all views, make sure nothing is using any reference list
                var workbench = WorkbenchSingleton.Workbench;
#pragma warning disable SD0010 // Synchronous file I/O on GUI thread disallowed
                workbench.CloseAllViews();
#pragma warning restore SD0010 // Synchronous file I/O on GUI thread disallowed

                // reload solution
                ProjectService.CloseSolution();
                ProjectService.LoadSolution(fileName);
                SourceControlFileWatch.OpenPreviouslyOpenedFiles();
            });
        }

        internal static string GetTargetPlatform(CompilableProject compilableProject)
        {
          // Maps the project's 32-bit run flag to a platform string: "x86" when it runs as a
          // 32-bit process, otherwise "x64".
          return compilableProject.RunAs32BitProcess() ? "x86" : "x64";
        }

        /// <summary>
        /// Reloads the currently open solution from its own file; a solution must be open.
        /// </summary>
        internal static void ReloadSolution()
        {
            ReloadSolution(ProjectService.OpenSolution.FileName);
        }

        /// <summary>
        /// Adds or replaces the project's entry by IdGuid under the queue lock; null is ignored.
        /// Nothing is saved until SaveProjectsQueuedForSave runs.
        /// </summary>
        internal static void QueueProjectForSave(IProject iProject)
        {
            lock (projectSaveQueue)
            {
                if (iProject != null)
                {
                    projectSaveQueue[iProject.IdGuid] = iProject;
                }
            }
        }

        /// <summary>
        /// Drains the queue one project at a time. Each entry is removed before its Save is
        /// marshalled to the GUI thread, so a failed save is not retried. InvalidOperationException
        /// is logged and the loop continues. Any other exception leaves the lock and stops the
        /// drain, and the remaining projects stay queued.
        /// </summary>
        internal static void SaveProjectsQueuedForSave()
        {
            lock (projectSaveQueue)
            {
                while (projectSaveQueue.Values.Count > 0)
                {
                    try
                    {                     
                        // Takes whichever entry the dictionary enumerates first, so the order in
                        // which projects are saved is not defined.
                        var kvp = projectSaveQueue.First();
                        projectSaveQueue.Remove(kvp.Key);
                        WorkbenchSingleton.SafeThreadCall(() =>
                        {
                            kvp.Value.Save();
                        });
                    }
                    catch (InvalidOperationException ex)
                    {
                        LoggingService.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Always queues the project. If no save is pending and code generation is idle, it
        /// schedules a single drain about a second later on the GUI thread, so several adds within
        /// that second produce one save per project. Otherwise the project waits in the queue for a
        /// later drain.
        /// </summary>
        internal static void SaveProjectCoalesced(IProject iProject)
        {
            QueueProjectForSave(iProject);
            if (inProjectSave || RecRepoCodeGenerator.Instance.Busy)
            {
                return;
            }

            inProjectSave = true;
            WorkbenchSingleton.SafeThreadAsyncCall(1000, () =>
            {
                try
                {
                    SaveProjectsQueuedForSave();
                }
                finally
                {
                    // Cleared in finally, so a drain that throws does not block later requests
                    // from scheduling again.
                    inProjectSave = false;
                }
            });
        }

        /// <summary>
        /// Refreshes every custom folder node that the browser control reports as a reports folder.
        /// </summary>
        internal static void RefreshReportsFolders()
        {
            foreach (CustomFolderNode node in ProjectBrowserControl.FindReportsFolderNodes())
            {
                node.Refresh();
            }
        }

        /// <summary>
        /// Null when no solution is open; otherwise the solution's own lookup decides.
        /// </summary>
        internal static IProject GetProjectContainingFile(string fileName)
        {
            var solution = ProjectService.OpenSolution;
            if (solution == null)
            {
              return null;
            }

            return solution.FindProjectContainingFile(fileName);
        }

        /// <summary>
        /// With an open solution, asks the delegate for a destination path and finds the project
        /// containing it. If no project contains it, it takes the first project whose directory is
        /// a base of the path and assigns that result, possibly null, to
        /// ProjectService.CurrentProject. With no solution, project is null and destinationPath
        /// empty; with a null or empty path, project stays null.
        /// </summary>
        private static void GetProjectAndDestPathImpl(Func<string> getDestinationDelegate, out IProject project, out string destinationPath)
        {
            project = null;
            destinationPath = string.Empty;

            Solution solution = ProjectService.OpenSolution;
            if (solution == null)
            {
                return;
            }

            destinationPath = getDestinationDelegate();
            if (string.IsNullOrEmpty(destinationPath))
            {
                return;
            }

            project = solution.FindProjectContainingFile(destinationPath);
            if (project == null)
            {
                // Example: with projects at "C:\s\A" and "C:\s\B", the path "C:\s\B\Tests" selects
                // B.
                project = GetProject(destinationPath);
                ProjectService.CurrentProject = project;
            }
        }

        /// <summary>
        /// Core add routine, run on the GUI thread. It rejects a null project, an empty file name,
        /// or a named owner file that is not in the project. It then reuses or creates the item,
        /// sets Include and FileName, links it to its owner, applies template properties, adds it
        /// if it is not already in the project, and schedules a coalesced save and a folder update.
        /// Returns the item, or null when rejected.
        /// </summary>
        private static FileProjectItem AddFileItemToProjectBrowserImpl(IProject project, string fileName, string dependentUponFileName = null, string metadataTagName = null, FileDescriptionTemplate fileDescriptionTemplate = null, bool isLink = false)
        {
            if (WorkbenchSingleton.InvokeRequired)
            {
                FileProjectItem addedFpi = null;
                // The result is passed back through a captured local that the GUI-thread run
                // assigns.
                WorkbenchSingleton.SafeThreadCall(() =>
                {
                    addedFpi = AddFileItemToProjectBrowserImpl(project,
                                                           fileName,
                                                           dependentUponFileName,
                                                           metadataTagName,
                                                           fileDescriptionTemplate,
                                                           isLink);
                });
                return addedFpi;
            }

            if (project == null
                    || String.IsNullOrEmpty(fileName)
                    || (!String.IsNullOrEmpty(dependentUponFileName) 
                        && !project.IsFileInProject(dependentUponFileName)))
            {
                return null;
            }

            FileProjectItem fpi = project.FindFile(fileName);
            // Links always get a new item, even when FindFile found one. Otherwise an existing
            // item is reused and updated in place; a new item takes the project's default item
            // type for the file name.
            if (fpi == null || isLink)
            {
                fpi = new FileProjectItem(project, project.GetDefaultItemType(fileName));
            }
            
            // Include is the path relative to the project directory; for example "C:\p\Sub\A.cs"
            // in project "C:\p" gives "Sub\A.cs". For links the same value is also stored as Link
            // metadata.
            string include = GetRelativePath(project.Directory, fileName);
            if (isLink)
            {
                fpi.SetMetadata("Link", include);
            }
            fpi.Include = include;
            fpi.FileName = fileName;
            
            if (!string.IsNullOrEmpty(dependentUponFileName))
            {
                // The owner was confirmed to be in the project above. FindFile supplies its item
                // so that the dependency can use its IdGuid and name.
                var ownerFpi = project.FindFile(dependentUponFileName);
                if (ownerFpi != null)
                {
                    UpdateFileDependencyInfo(ownerFpi, fpi, metadataTagName);
                }
            }

            if (fileDescriptionTemplate != null)
            {
                fileDescriptionTemplate.SetProjectItemProperties(fpi);
            }

            // An existing item is not added a second time; links are always added because a new
            // item was created for them above.
            if (!project.IsFileInProject(fileName) || fpi.IsLink)
            {
                ProjectService.AddProjectItem(project, fpi);
            }

            if (fileDescriptionTemplate != null)
            {
                // The file-created event is raised only for files made from a template, after the
                // item has been added to the project.
                FileService.FireFileCreated(fpi.FileName, false);
            }

            SaveProjectCoalesced(project);

            string projectPath = string.Empty;
            try
            {
              // The browser folder to update is the item's virtual directory under the project. If
              // that path cannot be built, projectPath stays empty and the empty string is queued.
              projectPath = Path.GetDirectoryName(Path.Combine(project.Directory, fpi.VirtualName));
            }
            catch
            {
              // can not retrieve path (i.e. network paths)
            }
            UpdateProjectBrowserNodeCoalesced(projectPath);

            return fpi;
        }

        /// <summary>
        /// Drains the directory queue on the GUI thread. Each directory node found has its
        /// sub-nodes rebuilt, but only if it is already initialised. When a directory has no node,
        /// the method requests a full coalesced refresh and stops, dropping the remaining paths.
        /// Errors for a single directory are logged and the loop continues. The pending flag is
        /// cleared at the end so the next request schedules a new callback.
        /// </summary>
        private static void UpdateProjectBrowserNodeCoalescedInternal()
        {
            if (WorkbenchSingleton.InvokeRequired)
            {
                WorkbenchSingleton.SafeThreadCall(UpdateProjectBrowserNodeCoalescedInternal);
                return;
            }

            lock (projectBrowserUpdateQueue)
            {
                // The loop works on a snapshot taken before the shared queue is cleared.
                List<string> updatePaths = projectBrowserUpdateQueue.ToList();
                projectBrowserUpdateQueue.Clear();

                foreach (string directory in updatePaths)
                {
                    try
                    {
                        if (ProjectBrowserControl.FindNode(directory, false) is DirectoryNode dir)
                        {
                            if (dir.IsInitialized)
                            {
                                dir.RecreateSubNodes();
                            }
                        }
                        else
                        {
                            RefreshProjectBrowserCoalesced();
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error(ex);
                    }
                }

                isProjectNodeUpdateQueued = false;
            }
        }

        /// <summary>
        /// Chooses the target name and parser properties, adds the template's required assembly
        /// references (saving the project if any were added), and stops if any rooted target file
        /// already exists. It then writes each described file and adds it to the project browser.
        /// Returns the item found for the generated file name, or null after showing an error.
        /// </summary>
        private static FileProjectItem CreateFileFromTemplate(IProject iproject, FileTemplate template, String subFolder)
        {
            if (iproject == null)
            {
                MessageService.ShowError("No Project Selected.");
                return null;
            }

            string fileName;
            ParseTemlate(iproject, template, subFolder, out fileName);

            TemplateItem templateItem = new TemplateItem(template);
            
            bool changed = false;
            foreach (ReferenceProjectItem dependency in templateItem.Template.RequiredAssemblyReferences)
            {
                // Cloned for iproject so that the added reference item belongs to this project.
                ReferenceProjectItem lDependency = (ReferenceProjectItem)dependency.CloneFor(iproject);
                ProjectService.AddProjectItem(iproject, lDependency);

                changed = true;
            }

            if (changed)
            {
#pragma warning disable SD0010 // Synchronous file I/O on GUI thread disallowed
                iproject.Save();
#pragma warning restore SD0010 // Synchronous file I/O on GUI thread disallowed
            }

            foreach (FileDescriptionTemplate newfile in templateItem.Template.FileDescriptionTemplates)
            {
                // Names are expanded with the properties set by ParseTemlate, and only rooted
                // paths can be reported as taken. Every name is checked before any file is
                // written, so a conflict leaves no template file written.
                if (!IsFilenameAvailable(StringParser.Parse(newfile.Name)))
                {
                    MessageService.ShowError("Filename " + StringParser.Parse(newfile.Name) + " is in use. Please, choose another one.");
                    return null;
                }
            }

            var runner = new ScriptRunner();
            foreach (FileDescriptionTemplate newfile in templateItem.Template.FileDescriptionTemplates)
            {
                // Literal content is used as it is; otherwise the template's script is compiled to
                // produce the content.
                if (newfile.Content != null)
                {
                    SaveFile(newfile, newfile.Content, null);
                }
                else
                {
                    SaveFile(newfile, runner.CompileScript(templateItem.Template, newfile), null);
                }

                // Registers the item under the name chosen by ParseTemlate, with this
                // description's item properties.
                AddItemFromTemplateToProjectBrowser(iproject, fileName, newfile);
            }

            return iproject.FindFile(fileName);
        }

        /// <summary>
        /// Turns a name into an identifier. It trims the name, adds a '_' prefix when it does not
        /// start with a letter or underscore, and replaces each character other than letters,
        /// digits, '_' (and '.' when allowDot) with '_'. Example: "1 a.b" gives "_1_a_b", or
        /// "_1_a.b" with allowDot. Null throws; an empty or whitespace name gives an empty string.
        /// </summary>
        private static string GenerateValidClassOrNamespaceName(string className, bool allowDot)
        {
            if (className == null)
            {
                throw new ArgumentNullException("className");
            }

            className = className.Trim();

            if (className.Length == 0)
            {
                return String.Empty;
            }

            var classNameString = new StringBuilder();

            if (!(className[0] == '_' || char.IsLetter(className, 0)))
            {
                classNameString.Append('_');
            }

            for (int i = 0; i < className.Length; ++i)
            {
                if (char.IsLetterOrDigit(className[i]) || className[i] == '_')
                {
                    classNameString.Append(className[i]);
                }
                else if (className[i] == '.' && allowDot)
                {
                    classNameString.Append('.');
                }
                else classNameString.Append('_');
            }

            return classNameString.ToString();
        }

        /// <summary>
        /// Writes one template file. The name and content are expanded with StringParser, the
        /// content twice so placeholders produced by the first pass are also expanded, and tabs are
        /// replaced by the editor's indentation string. Dependent files with rooted names go
        /// straight to disk and are parsed. Other files open as new editor views and are saved to
        /// disk only when the name is rooted. Returns the file name, or null when skipped.
        /// </summary>
        private static string SaveFile(FileDescriptionTemplate newfile, string content, byte[] binaryContent)
        {
            string fileName = StringParser.Parse(newfile.Name);
            string data = StringParser.Parse(StringParser.Parse(content));
            if (data != null && EditorControlService.GlobalOptions.IndentationString != "\t") {
                data = data.Replace("\t", EditorControlService.GlobalOptions.IndentationString);
            }

            // Drops a single leading slash or backslash but keeps double prefixes; for example
            // "\Tests\A.cs" becomes "Tests\A.cs", while "\\server\x" stays unchanged.
            if (fileName.StartsWith("/") && !fileName.StartsWith("//") || fileName.StartsWith("\\") && !fileName.StartsWith("\\\\")) {
                fileName = fileName.Substring(1);
            }

            // file is dependent on active file and rooted path to please Windows, put it right near its primary file
            if (newfile.IsDependentFile && Path.IsPathRooted(fileName))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                if (binaryContent != null)
                {
                    File.WriteAllBytes(fileName, binaryContent);
                }
                else
                {
                    File.WriteAllText(fileName, data, ParserService.DefaultFileEncoding);
                }
                // Parsed from the in-memory text, so the parser does not need to read the file
                // back.
                ParserService.ParseFile(fileName, new StringTextBuffer(data));
            }
            else // open as new file
            {
                // Binary content cannot go into a new text view, so it is skipped with a warning.
                if (binaryContent != null)
                {
                    LoggingService.Warn("binary file was skipped");
                    return null;
                }

                // The view is named by the file name part only; the full path is used afterwards
                // when saving to disk.
                IViewContent content2 = FileService.NewFile(Path.GetFileName(fileName), data);
                if (content2 == null)
                {
                  return null;
                }

                if (Path.IsPathRooted(fileName))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    content2.PrimaryFile.SaveToDisk(fileName);
                }
            }

            // Raised for both branches, once the file exists on disk or in a view.
            FileService.FireFileCreated(fileName, false);
            return fileName;
        }

        /// <summary>
        /// When the default name contains ${Number}, tries 1, 2, 3 and so on, and stops at the
        /// first number whose expanded name no project item uses in the same directory; for Python
        /// projects, or when no directory is given, a match anywhere in the project counts. The
        /// name is then expanded again with that Number and passed through StringTools2.FixName.
        /// Example: with Test1.cs and Test2.cs in the folder, "Test${Number}.cs" gives "Test3.cs".
        /// </summary>
        private static string GenerateCurrentFileName(IProject currentProj, FileTemplate SelectedTemplate, string currentDirectory)
        {
            if (SelectedTemplate.DefaultName.IndexOf("${Number}") >= 0)
            {
                try
                {
                    int i = 1;
                    while (true)
                    {
                        StringParserPropertyContainer.FileCreation["Number"] = i.ToString();
                        string tstFileName = StringParser.Parse(SelectedTemplate.DefaultName);
                        bool alreadyExists = false;
                        foreach (ProjectItem item in currentProj.Items)
                        {
                            if (Path.GetFileName(item.FileName) == tstFileName)
                            {
                                // currentDirectory ends with a separator, so GetDirectoryName
                                // returns the directory itself; for example "C:\p\Tests\" gives
                                // "C:\p\Tests". Names and directories are compared
                                // case-sensitively.
                                if (String.IsNullOrEmpty(currentDirectory) ||
                                    Path.GetDirectoryName(item.FileName) == Path.GetDirectoryName(currentDirectory) ||
                                    currentProj.Language == "Python")
                                {
                                    alreadyExists = true;
                                    break;
                                }
                            }
                        }

                        if (!alreadyExists)
                            break;

                        ++i;
                    }
                }
                catch (Exception e)
                {
                    MessageService.ShowException(e);
                }
            }
            return StringTools2.FixName(StringParser.Parse(SelectedTemplate.DefaultName), false, ".");
        }

        /// <summary>
        /// Only rooted paths are checked on disk; a relative name always counts as available.
        /// </summary>
        private static bool IsFilenameAvailable(string fileName)
        {
            if (Path.IsPathRooted(fileName) && File.Exists(fileName))
            {
                return false;
            }

            return true;
        }

        private static string GetRelativePath(string basePath, string path)
        {
            return FileUtility.GetRelativePath(basePath, path);
        }

        /// <summary>
        /// With exactly one project that has no folders, modules go to the project directory
        /// without asking; otherwise the selection dialog, called with true, picks the path.
        /// </summary>
        private static string GetAddModuleDestPath()
        {
            if (RxTestingUtil.GetProjectsCount(ProjectService.OpenSolution) == 1)
            {
                IProject project = GetFirstProject(ProjectService.OpenSolution);
                if (!ContainsFolderNode(project))
                {
                    return project.Directory;
                }
            }

            return RxTestingUtil.GetDestPathBySelectionDialog(true);
        }

        /// <summary>
        /// Same single-project shortcut as for modules, but without the folder check; the dialog is
        /// called with false.
        /// </summary>
        private static string GetProjectDestPath()
        {
            if (RxTestingUtil.GetProjectsCount(ProjectService.OpenSolution) == 1)
            {
                return GetFirstProject(ProjectService.OpenSolution).Directory;
            }
            
            return RxTestingUtil.GetDestPathBySelectionDialog(false);
        }

        /// <summary>
        /// True when the project has a Folder item; otherwise
        /// SharpDevelopHelper.RxModuleBrowser.ContainsFolder decides.
        /// </summary>
        private static bool ContainsFolderNode(IProject project)
        {
            foreach (ProjectItem projectItem in project.Items)
            {
                if (projectItem.ItemType == ItemType.Folder)
                {
                    return true;
                }
            }

            return SharpDevelopHelper.RxModuleBrowser.ContainsFolder(project);
        }

        private static void UpdateReferenceInterDependencies(IProjectContent pc)
        {
            // The reflection-loaded contents are copied into an array first, and then
            // InitializeReferences is called on each.
            ReflectionProjectContent[] contents = pc.ReferencedContents.OfType<ReflectionProjectContent>().ToArray();
            foreach (ReflectionProjectContent content in contents)
            {
                content.InitializeReferences();
            }
        }

        /// <summary>
        /// Returns the first project, in solution order, whose directory is a base directory of the
        /// given path, or null when no solution is open or none matches.
        /// </summary>
        private static IProject GetProject(string directory)
        {
            var solution = ProjectService.OpenSolution;
            return solution?.Projects?.FirstOrDefault(
                    p=> FileUtility.IsBaseDirectory(p.Directory, directory));
        }

        /// <summary>
        /// Returns no template when the language has no template folder; otherwise loads the file,
        /// and GetFileTemplate reports any load error.
        /// </summary>
        private static Opt<FileTemplate> GetFileTemplateFromProject(IProject project, CodeFileTemplate fileTemplate)
        {
            var templateFile = string.Empty;
            if (TryGetTemplateFile(project, fileTemplate, out templateFile))
            {
                return GetFileTemplate(templateFile);
            }

            return Opt<FileTemplate>.None;
        }

        /// <summary>
        /// A missing or unreadable template becomes an error message and an empty Opt instead of an
        /// exception.
        /// </summary>
        private static Opt<FileTemplate> GetFileTemplate(string templateFilePath)
        {
            try
            {
                return Opt.From(new FileTemplate(templateFilePath));
            }
            catch (Exception ex)
            {
                MessageService.ShowError($"Error loading template file {templateFilePath}:{Environment.NewLine}{ex.Message}.");
                return Opt<FileTemplate>.None;
            }
        }

        /// <summary>
        /// Builds the path without checking that the file exists; for example a C# project with the
        /// module template gives "&lt;dir&gt;\Templates\Files\CSharp\UserCodeModule.xft", where
        /// &lt;dir&gt; comes from GetAlvoViaDir. Returns false only for languages without a
        /// template folder.
        /// </summary>
        private static bool TryGetTemplateFile(IProject project, CodeFileTemplate fileTemplate, out string templateFile)
        {
            templateFile = string.Empty;

            var templateFolderName = GetLanguageTemplateFolderName(project.Language);
            if (templateFolderName == null)
            {
                return false;
            }
            templateFile = $"{SharpDevelopHelper.GetAlvoViaDir()}\\Templates\\Files\\{templateFolderName}\\{fileTemplate.ToString()}";

            return true;
        }

        #endregion
    
        /// <summary>
        /// Sets RunSelectedStartUpProject's default context factory to one that builds a
        /// StartProjectContext with no extra arguments. Only the maintenance-mode suffix can then
        /// change the arguments, and Dispose restores them.
        /// </summary>
        public static void RegisterDefaultFallbackContext()
        {
            RunSelectedStartUpProject.DefaultCreateStartProjectContext =
                p =>
                    {
                        return new StartProjectContext(p as CompilableProject, null);
                    };
        }
        #endregion
    }
}
