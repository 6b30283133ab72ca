/*
 * Connects the IDE's file, project, solution, workbench and project-tree events to the current
 * SCCProvider. Run subscribes the handlers. Most handlers return at once unless
 * AvailableSccProvider finds a provider that is online. When one is found, they refresh project
 * browser nodes or keep source control in step with local renames and deletes; before a rename or
 * delete, pending changes must be checked in or undone. Once the workbench exists, the TFS
 * provider is registered, and the wizard can then check out an existing project or add the open
 * solution. The static clearSccProviderBinding flag carries the user's choice to remove a binding
 * from OpenSccProject to SolutionInitCompleted, which performs the removal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.SourceControl;
using ICSharpCode.SharpDevelop.Widgets;
using Ranorex.Common.Types;
using Ranorex.Core;
using MessageService = ICSharpCode.Core.MessageService;
using PropertyService = ICSharpCode.Core.PropertyService;

namespace Ranorex.Addins
{
    internal class SCCProviderAutostartCommand : AbstractCommand
    {
        /// <summary>
        /// Set when the user picks "remove binding" in the unavailable dialog. While it is set,
        /// OpenSccProject returns at once. SolutionInitCompleted resets it and removes the binding.
        /// </summary>
        private static bool clearSccProviderBinding;
        /// <summary>
        /// Provider resolved when the wizard finishes. AddSolution and CheckoutExistingProject read
        /// it, so it must be assigned before either one runs.
        /// </summary>
        private SCCProvider sccProviderWizard;
        private IList<AbstractProjectBrowserTreeNode> nodes = new List<AbstractProjectBrowserTreeNode>();
        /// <summary>
        /// Folder last chosen in the checkout dialog, after the user confirms it.
        /// </summary>
        private string selectedPath;
        /// <summary>
        /// Makes sure only the first project loaded in a solution triggers TryOpenSccSolution.
        /// ProjectService_SolutionClosed clears it.
        /// </summary>
        private bool firstProjectLoaded;

        /// <summary>
        /// Returns null when the current source control is not an SCCProvider or is in offline
        /// mode. The handlers treat null as "do nothing".
        /// </summary>
        static SCCProvider AvailableSccProvider
        {
            get
            {
                var src = SourceControlService.CurrentSourceControl as SCCProvider;
                if (src != null && !src.OfflineMode)
                {
                    return src;
                }
                return null;
            }
        }

        /// <summary>
        /// Most subscriptions are static. ProjectLoaded and WorkbenchCreated bind this instance, so
        /// firstProjectLoaded and sccProviderWizard live on the command object that Run was called
        /// on.
        /// </summary>
        public override void Run()
        {
            // source control
            FileUtility.FileSaving += FileUtility_FileSaving;
            FileUtility.FileSaved += FileUtility_FileSaved;
            FileService.FileRenaming += FileService_FileRenaming;
            FileService.FileRenamed += FileService_FileRenamed;
            FileService.FileRemoving += FileService_FileRemoving;
            FileService.FileRemoved += FileService_FileRemoved;
            FileService.FileCopied += FileService_FileCopied;
            FileService.SolutionInitCompleted += FileService_SolutionInitCompleted;

            // project, solution
            ProjectBindingService.ProjectLoaded += this.ProjectBindingService_ProjectLoaded;
            ProjectService.SolutionClosed += ProjectService_SolutionClosed;
            ProjectService.SolutionSaved += ProjectService_SolutionSaved;
            ProjectService.SolutionLoaded += ProjectService_SolutionLoaded;
            ProjectService.ProjectAdded += ProjectService_ProjectAdded;
            ProjectService.SolutionItemAdded += ProjectService_SolutionItemAdded;
            ProjectService.ProjectItemAdded += ProjectService_ProjectItemAdded;
            ProjectService.ProjectItemRemoved += ProjectService_ProjectItemRemoved;

            // workbench events
            WorkbenchSingleton.WorkbenchCreated += this.WorkbenchSingleton_WorkbenchCreated;
            WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;

            // project browser tree events
            AbstractProjectBrowserTreeNode.OnNodeRefreshed += AbstractProjectBrowserTreeNode_OnNodeRefreshed;
        }

        /// <summary>
        /// Does nothing unless a solution is being loaded. Project-level info wins, and the
        /// solution's info is the fallback; with a null project, only the solution is consulted.
        /// LocalPath is overwritten with the solution directory before opening, so a stored path is
        /// never used.
        /// </summary>
        internal static void TryOpenSccSolution(MSBuildBasedProject project)
        {
            var openSolution = Solution.SolutionBeingLoaded;
            if (openSolution == null) return;
            SCCProviderProjectInfo projectInfo = null;
            if (project != null)
            {
                projectInfo = SCCProviderUtil.GetProjectInfo(project);
            }
            if (projectInfo == null)
            {
                projectInfo = SCCProviderUtil.GetProjectInfo(openSolution);
            }
            if (projectInfo != null)
            {
                projectInfo.LocalPath = openSolution.Directory;
                OpenSccProject(projectInfo);
            }
        }

        static void ProjectService_SolutionLoaded(object sender, SolutionEventArgs e)
        {
            OverlayIconManager.RefreshOverlayIcons();
        }

        /// <summary>
        /// Providers are cleared first, then the current source control is reset, so nothing refers
        /// to a disposed provider afterwards.
        /// </summary>
        static void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e)
        {
            SCCProviderService.ClearProviders();

            // reset source control if there is no solution anymore
            SourceControlService.CurrentSourceControl = null;
        }

        /// <summary>
        /// Runs without checking AvailableSccProvider, so a file is made saveable even when the
        /// provider is offline or absent.
        /// </summary>
        static void FileUtility_FileSaving(object sender, FileNameEventArgs e)
        {
            SourceControlUtil.TryMakeSaveable(e.FileName);
        }

        /// <summary>
        /// Returns true when the directory already existed or was created. If creation throws, the
        /// exception is logged and false is returned. Callers decide whether false matters; the
        /// default path in CheckoutExistingProject ignores it.
        /// </summary>
        static bool TryCreateDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the current project info's source control properties into a newly added MSBuild
        /// project and ignores other project types. Exceptions are logged and not rethrown, so
        /// adding the project still succeeds.
        /// </summary>
        static void ProjectService_ProjectAdded(object sender, ProjectEventArgs e)
        {
            if (AvailableSccProvider != null)
            {
                try
                {
                    var mbProject = e.Project as MSBuildBasedProject;
                    if (mbProject != null)
                    {
                        SCCProviderUtil.SetSCCProviderProperties(mbProject, SCCProviderService.CurrentProjectInfo);
                    }
                }
                catch (Exception ex)
                {
                    LoggingService.Error(ex);
                }
            }
        }

        static void ProjectService_SolutionSaved(object sender, SolutionEventArgs e)
        {
            if (AvailableSccProvider != null)
            {
                SourceControlUtil.UpdateProjectBrowserNode(new[] { e.Solution.FileName });
            }
        }

        /// <summary>
        /// Added items are refreshed only for projects under source control. Removed items are
        /// refreshed without this check.
        /// </summary>
        static void ProjectService_ProjectItemAdded(object sender, ProjectItemEventArgs e)
        {
            if (AvailableSccProvider != null && SCCProviderUtil.IsProjectSCCControllable(e.Project))
            {
                SourceControlUtil.UpdateProjectBrowserNode(e.ProjectItem.FileName);
            }
        }

        static void ProjectService_ProjectItemRemoved(object sender, ProjectItemEventArgs e)
        {
            if (AvailableSccProvider != null)
            {
                SourceControlUtil.UpdateProjectBrowserNode(e.ProjectItem.FileName);
            }
        }

        /// <summary>
        /// The cast is direct, so a null node passes through it and is filtered by the check below.
        /// Only controllable nodes are queued for overlay icon updates.
        /// </summary>
        static void AbstractProjectBrowserTreeNode_OnNodeRefreshed(object sender, TreeViewEventArgs e)
        {
            if (AvailableSccProvider != null)
            {
                var node = (AbstractProjectBrowserTreeNode)e.Node;
                if (node != null && SCCProviderUtil.IsNodeSCCControllable(node))
                {
                    OverlayIconManager.Enqueue((AbstractProjectBrowserTreeNode)e.Node);
                }
            }
        }

        /// <summary>
        /// Consumes the flag set in OpenSccProject. The binding is removed only after solution
        /// initialization has completed.
        /// </summary>
        static void FileService_SolutionInitCompleted(object sender, EventArgs e)
        {
            if (clearSccProviderBinding)
            {
                clearSccProviderBinding = false;
                RemoveBindingCommand.RemoveBinding();
            }
        }

        /// <summary>
        /// Refreshes the saved file together with its related code files, because saving one can
        /// change the source control status of the others.
        /// </summary>
        static void FileUtility_FileSaved(object sender, FileNameEventArgs e)
        {
            if (AvailableSccProvider != null)
            {
                var fileNames = new List<string> { e.FileName };
                fileNames.AddRange(ProjectService.GetRelatedCodeFiles(e.FileName));
                SourceControlUtil.UpdateProjectBrowserNode(fileNames.ToArray());
            }
        }

        /// <summary>
        /// Setting Cancel to true stops the rename. This happens when opened files are not
        /// confirmed or the user cancels the check-in/undo question.
        /// </summary>
        static void FileService_FileRenaming(object sender, FileRenamingEventArgs e)
        {
            var sccProvider = AvailableSccProvider;
            if (sccProvider != null)
            {
                var srcFileName = e.SourceFile;
                e.Cancel = !CheckinOrUndoChanges(sccProvider, srcFileName);
            }
        }

        /// <summary>
        /// The status is refreshed first so GetControlledFiles sees current data. Only a controlled
        /// source file has its rename recorded in source control; an uncontrolled file is renamed
        /// locally only.
        /// </summary>
        static void FileService_FileRenamed(object sender, FileRenameEventArgs e)
        {
            var sccProvider = AvailableSccProvider;
            if (sccProvider != null)
            {
                var srcFileName = e.SourceFile;
                var targetFileName = e.TargetFile;
                sccProvider.UpdateStatus(srcFileName);
                if (sccProvider.GetControlledFiles(new[] { srcFileName }).Length > 0)
                {
                    sccProvider.Rename(srcFileName, targetFileName);
                    SourceControlUtil.UpdateProjectBrowserNode(targetFileName);
                }
            }
        }

        /// <summary>
        /// Same guard as for renames: the delete is cancelled unless pending changes were checked
        /// in or undone.
        /// </summary>
        static void FileService_FileRemoving(object sender, FileCancelEventArgs e)
        {
            var sccProvider = AvailableSccProvider;
            if (sccProvider != null)
            {
                var srcFileName = e.FileName;
                e.Cancel = !CheckinOrUndoChanges(sccProvider, srcFileName);
            }
        }

        /// <summary>
        /// Removes the file from source control without first checking that it is controlled, then
        /// refreshes its node.
        /// </summary>
        static void FileService_FileRemoved(object sender, FileEventArgs e)
        {
            var sccProvider = AvailableSccProvider;
            if (sccProvider != null)
            {
                var fileName = e.FileName;

                sccProvider.Remove(new[] { fileName });
                SourceControlUtil.UpdateProjectBrowserNode(fileName);
            }
        }

        /// <summary>
        /// Runs without a provider check; the copied target is made saveable in every case.
        /// </summary>
        static void FileService_FileCopied(object sender, FileRenameEventArgs e)
        {
            SourceControlUtil.TryMakeSaveable(e.TargetFile, true);
        }

        static void ProjectService_SolutionItemAdded(object sender, SolutionItemEventArgs e)
        {
            if (AvailableSccProvider != null)
            {
                SourceControlUtil.UpdateProjectBrowserNode(e.SolutionItemAbsoluteFilePath);
            }
        }

        /// <summary>
        /// Returns false when the operation must be cancelled: either opened files were not
        /// confirmed, or the user chose Cancel. It collects the file plus its related code files
        /// and refreshes their states. It then asks the provider which are modified and which are
        /// only checked out. With modifications, Yes undoes the checked-out list and checks in the
        /// modified one. No undoes both lists. Any other result undoes only the checked-out list.
        /// Without modifications, pending checkouts are undone silently. Example: a renamed file
        /// with one modified related file and the answer Yes checks that related file in, then
        /// returns true.
        /// </summary>
        static bool CheckinOrUndoChanges(SCCProvider sccProvider, string srcFileName)
        {
            if (ICSharpCode.SharpDevelop.Commands.SourceControlCommand.CheckOpenedFiles())
            {
                var filenames = new List<string> { srcFileName };
                filenames.AddRange(ProjectService.GetRelatedCodeFiles(srcFileName));

                sccProvider.UpdateStates(filenames.ToArray());
                var localFiles = sccProvider.GetModifiedFiles(filenames.ToArray());
                var filesToUndo = sccProvider.GetCheckedOutFiles(filenames.ToArray());
                if (localFiles.Length > 0)
                {
                    var result = ShowCheckinUndoDialog(srcFileName);
                    switch (result)
                    {
                        case DialogResult.Cancel:
                            return false;
                        case DialogResult.No:
                            sccProvider.TryCheckout(filesToUndo);
                            sccProvider.Uncheckout(filesToUndo);
                            sccProvider.TryCheckout(localFiles);
                            sccProvider.Uncheckout(localFiles);
                            break;
                        case DialogResult.Yes:
                            sccProvider.TryCheckout(filesToUndo);
                            sccProvider.Uncheckout(filesToUndo);
                            sccProvider.TryCheckout(localFiles);
                            sccProvider.Checkin(localFiles, string.Empty);
                            break;
                        default:
                            sccProvider.TryCheckout(filesToUndo);
                            sccProvider.Uncheckout(filesToUndo);
                            break;
                    }

                    // Refresh every involved file, since any of them may have changed state in the
                    // branch above.
                    SourceControlUtil.UpdateProjectBrowserNode(filenames.ToArray());
                }
                else
                {
                    if (filesToUndo.Length > 0)
                    {
                        sccProvider.TryCheckout(filesToUndo);
                        sccProvider.Uncheckout(filesToUndo);
                        SourceControlUtil.UpdateProjectBrowserNode(filesToUndo);
                    }
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The answers map to the switch in CheckinOrUndoChanges: Yes checks in, No undoes, Cancel
        /// aborts. DummyParentForm is the owner window.
        /// </summary>
        static DialogResult ShowCheckinUndoDialog(string fileName)
        {
            return MessageBox.Show(SCCProviderService.DummyParentForm, "The file '" + fileName + "' has local modifications. Before you can continue you have to Checkin or Undo Pending Changes .\n\nDo you want to Checkin the local modifications?", "Source Control", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
        }

        /// <summary>
        /// A missing ProviderInfo means the bound provider is unavailable. In that case the dialog
        /// decides what happens, and the method returns without opening anything. OK with "remove
        /// binding" only sets the flag; the removal happens later in SolutionInitCompleted. OK
        /// without removal clears the current source control.
        /// </summary>
        static void OpenSccProject(SCCProviderProjectInfo projectInfo)
        {
            if (clearSccProviderBinding) return;
            if (projectInfo.ProviderInfo == null)
            {
                using (var dlg = new SCCUnavailableDialog())
                {
                    // Brackets the modal dialog with OnShowingDialog(true/false); the finally
                    // block guarantees the reset even on an early return.
                    MessageService.OnShowingDialog(true);
                    try
                    {
                        dlg.StartPosition = FormStartPosition.CenterParent;

                        if (dlg.ShowDialog(SCCProviderService.DummyParentForm) == DialogResult.OK)
                        {
                            dlg.Focus();
                            if (dlg.IsRemoveBinding)
                            {
                                clearSccProviderBinding = true;
                                return;
                            }
                            SourceControlService.CurrentSourceControl = null;
                        }

                        return;
                    }
                    finally
                    {
                        MessageService.OnShowingDialog(false);
                    }
                }
            }
            var sccProvider = SCCProviderService.GetOrCreateSCCProvider(projectInfo.ProviderInfo);
            OpenSccProject(projectInfo, sccProvider);
        }

        /// <summary>
        /// Opens under a wait dialog that does not block input. OnShowingDialog(true) is called
        /// inside the try, so the finally always resets it.
        /// </summary>
        static void OpenSccProject(SCCProviderProjectInfo projectInfo, SCCProvider sccProvider)
        {
            string dialogText = "Loading Solution from '" + sccProvider.Info.ShortName + "'";
            try
            {
                MessageService.OnShowingDialog(true);
                using (RxAsyncWaitDialog.ShowWaitDialog(dialogText, blockUserInput: false))
                {
                    sccProvider.OpenSolutionOrProject(projectInfo);
                }
            }
            finally
            {
                MessageService.OnShowingDialog(false);
            }
        }

        static void ShowSCCNotFoundDialog()
        {
            using (var form = new SCCProviderNotFoundFormNew())
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Adds the TFS provider info to SourceControlInfos so the source control wizard can offer
        /// it. It also subscribes this instance to the wizard's finished event.
        /// </summary>
        private void WorkbenchSingleton_WorkbenchCreated(object sender, EventArgs e)
        {
            var parentForm = SCCProviderService.DummyParentForm;
            var info = new SCCProviderInfo(SCCProviderUtil.TfsProviderName);
            info.ShortName = SCCProviderUtil.TfsProviderShortName;

            SourceControlService.SourceControlInfos.Add(info);
            SourceControlService.SourceControlWizardFinished += Instance_SourceControlWizardFinished;
        }

        /// <summary>
        /// Only MSBuild projects trigger the open. A first project of another type still sets the
        /// flag, so no later project of the same solution triggers it either.
        /// </summary>
        private void ProjectBindingService_ProjectLoaded(object sender, ProjectBindingService.ProjectLoadedEventArgs e)
        {
            if (!firstProjectLoaded)
            {
                firstProjectLoaded = true;

                var mbProject = e.Project as MSBuildBasedProject;
                if (mbProject != null)
                {
                    TryOpenSccSolution(mbProject);
                }
            }
        }

        /// <summary>
        /// Handles only SCCProviderInfo results. If no provider can be resolved by name, the
        /// not-found dialog is shown and the merge tool dialog is skipped. Wizard commands other
        /// than the two below still end with the merge tool dialog.
        /// </summary>
        private void Instance_SourceControlWizardFinished(object sender, SourceControlService.WizardFinishedEventArgs e)
        {
            var projectInfo = e.SourceControlProviderInfo as SCCProviderInfo;
            if (projectInfo != null)
            {

                var opt = SCCProviderService.GetOrCreateSCCProvider(projectInfo.Name);
                if (!opt.HasValue)
                {
                    ShowSCCNotFoundDialog();
                    return;
                }
                // Assigned before dispatch because both wizard actions read this field.
                sccProviderWizard = opt.Unwrap();
                switch (e.Command)
                {
                    case SourceControlWizardCommand.CheckoutExisting:
                        CheckoutExistingProject();
                        break;
                    case SourceControlWizardCommand.AddSolution:
                        AddSolution();
                        break;
                }

                SourceControlService.ShowMergeToolIntegrationDialog();
            }
        }

        /// <summary>
        /// With no open solution, nothing happens. After the solution is added, the method stops if
        /// the provider went offline. Otherwise it checks in the files of file project items and
        /// refreshes their nodes.
        /// </summary>
        private void AddSolution()
        {
            using (RxAsyncWaitDialog.ShowWaitDialog("Add solution to Source Control", blockUserInput: false))
            {
                var openSolution = ProjectService.OpenSolution;

                if (openSolution != null)
                {
                    var projectInfo = new SCCProviderProjectInfo(openSolution, string.Empty);
                    sccProviderWizard.AddSolutionOrProject(projectInfo, string.Empty);
                    if (sccProviderWizard.OfflineMode) return;
                    var projectItemFiles = SourceControlUtil.GetFileProjectItemsFileName(openSolution);
                    if (projectItemFiles.Length > 0)
                    {
                        sccProviderWizard.Checkin(projectItemFiles, string.Empty);
                        SourceControlUtil.UpdateProjectBrowserNode(projectItemFiles);
                    }
                }
            }
        }

        /// <summary>
        /// The folder dialog starts at the configured new-project default path, falling back to the
        /// application's default project path, and creates that folder if needed. The chosen folder
        /// must be creatable. If the user declines to use a non-empty folder, the method calls
        /// itself and shows the dialog again. Failures of the checkout itself are logged; any other
        /// exception is shown to the user.
        /// </summary>
        private void CheckoutExistingProject()
        {
            try
            {
                var description = "Select local project path";
                var dlg = new FolderBrowserDialog()
                {
                    Description = description
                };
                const string DefaultPathProperty = "ICSharpCode.SharpDevelop.Gui.Dialogs.NewProjectDialog.DefaultPath";
                String defaultPath = PropertyService.Get(DefaultPathProperty, Paths.GetDefaultProjectPath().Value);
                TryCreateDirectory(defaultPath);
                dlg.SelectedPath = defaultPath;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    selectedPath = dlg.SelectedPath;
                    if (!TryCreateDirectory(selectedPath))
                    {
                        MessageService.ShowError("Could not create directory '" + selectedPath + "'.", string.Empty);
                        return;
                    }
                    if (!FileUtility.IsEmptyDirectory(selectedPath))
                    {
                        if (!MessageService.AskQuestion("Checkout folder is not empty. Maybe an existing Source Control mapping will be used. Do you want to proceed anyway?"))
                        {
                            CheckoutExistingProject();
                            return;
                        }
                    }

                    using (RxAsyncWaitDialog.ShowWaitDialog("Checkout from " + sccProviderWizard.Info.ShortName, blockUserInput: false))
                    {
                        try
                        {
                            var success = sccProviderWizard.CheckoutExistingProject(selectedPath);
                            if (success)
                            {
                                // Only after a successful checkout is a solution searched for in
                                // the folder and opened; the current project info's properties are
                                // then applied.
                                SourceControlUtil.TryFindAndOpenSolution(selectedPath);
                                SCCProviderUtil.SetSCCProviderProperties(SCCProviderService.CurrentProjectInfo);
                            }
                        }
                        catch (Exception e)
                        {
                            LoggingService.Error("Could not Checkout TFS solution. " + e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageService.ShowException(e);
            }
        }

        /// <summary>
        /// Resetting firstProjectLoaded lets the next solution's first project trigger
        /// TryOpenSccSolution again. Unlike the other handlers, this one casts the current source
        /// control directly, so the project is closed even when the provider is offline.
        /// </summary>
        private void ProjectService_SolutionClosed(object sender, EventArgs e)
        {
            firstProjectLoaded = false;

            var sccProvider = SourceControlService.CurrentSourceControl as SCCProvider;
            if (sccProvider != null)
            {
                sccProvider.TryCloseProject();
            }
        }
    }
}
