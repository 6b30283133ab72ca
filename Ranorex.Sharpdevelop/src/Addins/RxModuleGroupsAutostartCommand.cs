/*
 * Runs at autostart and only hooks workbench creation and unloading. The project and file handlers
 * are therefore attached only while a workbench exists. Those handlers do two jobs. First, they
 * block adding a module groups file to a project that already has one, or placing it outside the
 * project root, by showing a message and cancelling the add. Second, after each build or when a
 * module file is removed, they add a ModuleGroupsModuleRemoveTask for every module that module
 * groups reference but that is missing, and show the warnings pad when any task was added.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Project.Commands;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Libs.Domain;
using Ranorex.Sharpdevelop;
using SD = ICSharpCode.SharpDevelop;

namespace Ranorex.Addins
{
    /// <summary>
    /// Adding handler for workbench creation to be run at autostart.
    /// </summary>
    public class RxModuleGroupsAutostartCommand : AbstractCommand
    {
        /// <summary>
        /// This is a resource reference string, not literal text, and it is passed to
        /// MessageService as it stands.
        /// </summary>
        readonly static string OnlyOneModuleGroupsFileAllowedText = "${res:Ranorex.ModuleGroups.OnePerProject.InfoText}";
        
        /// <inheritdoc/>
        public override void Run()
        {
            WorkbenchSingleton.WorkbenchCreated += WorkbenchSingleton_WorkbenchCreated;
            WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;
        }
        
        /// <summary>
        /// Queues remove tasks for the missing modules found for a single module GUID.
        /// </summary>
        internal static void AddMissingModuleTask(CaseInsensitiveString moduleGuid)
        {
            AddTasks(RxTestingUtil.GetMissingModules(moduleGuid));
        }
        
        static void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e)
        {
            UnregisterEvents();
        }

        static void WorkbenchSingleton_WorkbenchCreated(object sender, EventArgs e)
        {
            RegisterEvents();
        }

        static void RegisterEvents() {
            FileCreateService.NewFileItemAdding += AddNewItemsToProject_NewFileItemAdding;
            AddExistingItemsToProject.ExistingFileItemsAdding += AddExistingItemsToProject_ExistingFileItemsAdding;
            FileService.FileRemoving += FileService_FileRemoving;
            ProjectService.BuildFinished += ProjectService_EndBuild;
            ProjectService.ProjectItemAdding += ProjectService_ProjectItemAdding;
        }
        
        /// <summary>
        /// This must mirror RegisterEvents handler for handler. Otherwise a handler stays attached
        /// after the workbench unloads.
        /// </summary>
        static void UnregisterEvents() {
            FileCreateService.NewFileItemAdding -= AddNewItemsToProject_NewFileItemAdding;
            AddExistingItemsToProject.ExistingFileItemsAdding -= AddExistingItemsToProject_ExistingFileItemsAdding;
            FileService.FileRemoving -= FileService_FileRemoving;
            ProjectService.BuildFinished -= ProjectService_EndBuild;
            ProjectService.ProjectItemAdding -= ProjectService_ProjectItemAdding;
        }
        
        static void FileService_FileRemoving(object sender, FileEventArgs e) {
            var removedFile = ProjectService.FindFile(e.FileName);
            // Files found in no project are skipped, as are recording user code, recording or
            // repository code, and repository files. Only the remaining files are looked up as
            // modules.
            if(removedFile == null || FpiUtil.IsRecUserCodeFpi(removedFile)
                || FpiUtil.IsRecCodeOrRepCodeFpi(removedFile) || FpiUtil.IsRepoFpi(removedFile))
            	return;
            
            CaseInsensitiveString removedModuleGuid = RxTestingUtil.GetModuleGuidByFileName(e.FileName, true);
            // Tasks are queued and module groups refreshed only when the removed file maps to a
            // module GUID.
            if(removedModuleGuid != null) {
                AddMissingModuleTask(removedModuleGuid);
                RxTestingUtil.RefreshModuleGroups(SharpDevelopHelper.TestModuleBrowser, null, true);
            }
        }
        
        /// <summary>
        /// After every build, all modules referenced by module groups are checked again for missing
        /// entries.
        /// </summary>
        static void ProjectService_EndBuild(object sender, ICSharpCode.SharpDevelop.Project.BuildEventArgs e) {
            AddMissingModuleTasks(RxTestingUtil.GetAllModuleGroupsModules());
        }
        
        static void AddExistingItemsToProject_ExistingFileItemsAdding(object sender, FileItemsAddingEventArgs e) {
            CheckIfFilesAddingAllowed(e);
        }
        
        static void AddNewItemsToProject_NewFileItemAdding(object sender, FileItemsAddingEventArgs e) {
            CheckIfFilesAddingAllowed(e);
        }

        /// <summary>
        /// This path covers single project items. Setting Cancel stops the item from being added.
        /// </summary>
        static void ProjectService_ProjectItemAdding(object sender, ProjectItemAddingEventArgs e) {
            string message = IsFileAddingAllowedMessage(e.ProjectItem.FileName, e.Project);
            if(message != null) {
                MessageService.ShowMessage(message);
                e.Cancel = true;
            }
        }
        
        static void AddMissingModuleTasks(IList<TestModuleLeaf> testModules) {
            AddTasks(RxTestingUtil.GetMissingModules(testModules));
        }

        /// <summary>
        /// Adds one task per missing module, naming the file of the module's root. The warnings pad
        /// opens only if at least one task was added, so an empty list changes nothing.
        /// </summary>
        static void AddTasks(IList<TestModuleLeaf> missingModules) {
            foreach(var module in missingModules) {
                RemoveModulesTask.AddToTaskService(
                    ModuleGroupsModuleRemoveTask.Create(
                        module.ModuleGuid, module.Name, module.Root.FileName));
            }
            if(missingModules.Count > 0) {
                RxTestingUtil.ShowWarningsPad();
            }
        }
        
        /// <summary>
        /// A null project allows everything. For the module groups template (the extension is
        /// compared case-insensitively), only the first file name is checked. The second check
        /// still rejects the add when that name's extension does not match FileExtensionWithDot
        /// exactly, because IsFileAddingAllowedMessage then returns null. For any other template,
        /// each file is checked and the first failure cancels the add and stops the loop.
        /// </summary>
        static void CheckIfFilesAddingAllowed(FileItemsAddingEventArgs e) {
            if(e.Project != null) {
                if(FileExtensions.ModuleGroupTableExtension.Equals(
                    e.TemplateExtension, StringComparison.OrdinalIgnoreCase)) {
                    string message = IsFileAddingAllowedMessage(e.FileNames[0], e.Project);
                    if(message != null) {
                        MessageService.ShowMessage(message);
                        e.Cancel = true;
                        return;
                    } else if(ContainsModuleGroupsFile(e.Project)) {
                        MessageService.ShowMessage(OnlyOneModuleGroupsFileAllowedText);
                        e.Cancel = true;
                        return;
                    }
                } else {
                    foreach(string fileName in e.FileNames) {
                        string message = IsFileAddingAllowedMessage(fileName, e.Project);
                        if(message != null) {
                            MessageService.ShowMessage(message);
                            e.Cancel = true;
                            return;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns null when adding is allowed, otherwise the text to show. Only names whose
        /// extension matches FileExtensionWithDot exactly are restricted. The one-per-project check
        /// comes first, so a second module groups file in the root gets that message. A first
        /// module groups file placed in a subfolder gets the root-folder message.
        /// </summary>
        static string IsFileAddingAllowedMessage(string fileName, IProject project) {
            if(System.IO.Path.GetExtension(fileName) == ModuleGroupTable.FileExtensionWithDot) {
                if(ContainsModuleGroupsFile(project)) {
                    return OnlyOneModuleGroupsFileAllowedText;
                } else if(!ProjectUtil.IsFileInProjectRoot(fileName, project)) {
                    return "Module Groups file has to be in project root folder.";
                }
            }
            return null;
        }

        /// <summary>
        /// True when the project already holds at least one item with the module groups extension.
        /// </summary>
        static bool ContainsModuleGroupsFile(IProject project) {
            if(ProjectUtil.GetFileProjectItemsByExtension(
                ModuleGroupTable.FileExtensionWithDot, project).Count > 0) {
                return true;
            } else {
                return false;
            }
        }
    }
}
