/*
 * Wires repository features into the workbench at startup. Run only subscribes to workbench
 * creation and unloading. On creation, it attaches handlers for active-view changes, project
 * browser node refreshes and class or member renaming, and binds F12 to JumpToRepoCommand; on
 * unload, those handlers are detached again. Renaming a class or member that has a repository
 * entry becomes an in-place rename of that entry in its repository editor. Changing the active
 * view makes the previous and the new repository view recompute their tracking state.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;
using Aga.Controls.Tree;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Refactoring;
using ICSharpCode.SharpDevelop.Widgets;
using Ranorex.Controls;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Controls.Infrastructure.Extensions;
using Ranorex.Core.Repository;
using Ranorex.Sharpdevelop;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace RxObjectRepository
{
    /// <summary>
    /// This command is run at startup. It registers the workbench event handlers and input bindings
    /// needed for repositories.
    /// </summary>
    class RxRepositoryAutostartCommand : AbstractCommand
    {
        public override void Run()
        {
            WorkbenchSingleton.WorkbenchCreated += WorkbenchSingleton_WorkbenchCreated;
            WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;
        }

        private static void RegisterFindRepositoryInputBinding()
        {
            // F12 on the main window runs JumpToRepoCommand, whose CanExecute limits it to carets
            // placed on repository members.
            MenuService.AddGestureToInputBindingOwner(WorkbenchSingleton.MainWindow, new KeyGesture(Key.F12), new JumpToRepoCommand(), "Find Repo", true );
        }

        /// <summary>
        /// Being generic, one method serves both the RenamingClass and the RenamingMember event.
        /// e.Handled is set only after the entry is found, selected and put into name editing; in
        /// every other case it is left untouched.
        /// </summary>
        private static void FindReferencesAndRenameHelper_Renaming<T>(object sender, FindReferencesAndRenameHelper.RenameArgs<T> e) where T : class
        {
            var entity = e.MemberOrClass as IEntity;
            if (entity != null) {
                Guid id;
                if (RepositoryCodeDomUtil.TryGetRepoEntryId(entity, out id)) {
                    var rxRepositoryEditor = RepositoryUtil.GetRepositoryEditorForIEntity(entity);
                    if (rxRepositoryEditor != null) {
                        var repository = rxRepositoryEditor.Repository;
                        if (repository != null) { // empty repository files are not parsed...
                            RepositoryEntry entry;
                            if ((entry = repository[id]) != null) {

                                rxRepositoryEditor.SelectRepositoryItem(entry, false);
                                rxRepositoryEditor.BeginEditSelectedNodeName();

                                e.Handled = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows repository file nodes in bold if they are the default repository.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void AbstractProjectBrowserTreeNode_OnNodeRefreshed(object sender, TreeViewEventArgs e)
        {
            var fn = e.Node as FileNode;
            if (fn != null && fn.FileExtension == ".rxrep")
            {
                // Set on every refresh of a .rxrep node, so the bold style also goes away when the
                // file stops being the default repository.
                fn.DrawBold = RepositoryUtil.IsDefaultRepository(fn);
            }
        }

        void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e)
        {
            // Detaches exactly the four handlers attached in WorkbenchSingleton_WorkbenchCreated;
            // the two lists must stay in step.
            WorkbenchSingleton.Workbench.ActiveViewContentChanged -= Workbench_ActiveViewContentChanged;
            AbstractProjectBrowserTreeNode.OnNodeRefreshed -= AbstractProjectBrowserTreeNode_OnNodeRefreshed;
            FindReferencesAndRenameHelper.RenamingClass -= FindReferencesAndRenameHelper_Renaming;
            FindReferencesAndRenameHelper.RenamingMember -= FindReferencesAndRenameHelper_Renaming;
        }

        void WorkbenchSingleton_WorkbenchCreated(object sender, EventArgs e)
        {
            WorkbenchSingleton.Workbench.ActiveViewContentChanged += Workbench_ActiveViewContentChanged;
            AbstractProjectBrowserTreeNode.OnNodeRefreshed += AbstractProjectBrowserTreeNode_OnNodeRefreshed;
            FindReferencesAndRenameHelper.RenamingClass += FindReferencesAndRenameHelper_Renaming;
            FindReferencesAndRenameHelper.RenamingMember += FindReferencesAndRenameHelper_Renaming;
            RegisterFindRepositoryInputBinding();
        }

        void Workbench_ActiveViewContentChanged(object sender, EventArgs e)
        {
            SetInstantTrackingToCurrentView();
        }

        /// <summary>
        /// The last repository view that was active; it changes only when a repository view becomes
        /// active, so it survives switches to other kinds of view.
        /// </summary>
        private IViewContent oldViewContent;

        private void SetInstantTrackingToCurrentView()
        {
            // When a non-repository view becomes active, only the previous repository view
            // recomputes its tracking; otherwise both do, old before new.
            var oldView = oldViewContent as AbstractViewContentWithRepository;
            if (oldView != null) {
                oldView.UpdateTrackEnabled();
            }
            var currentView = WorkbenchSingleton.Workbench.ActiveViewContent as AbstractViewContentWithRepository;
            if (currentView != null) {
                currentView.UpdateTrackEnabled();
                oldViewContent = currentView;
            }
        }
    }
}
