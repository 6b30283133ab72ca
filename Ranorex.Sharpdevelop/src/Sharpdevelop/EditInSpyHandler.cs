/*
 * Shows a single SpyForm in studio mode so the user can edit the path of one repository entry, and
 * writes the edited path back into that entry. The static ShowEditView is the entry point: it
 * replaces any existing handler with a new one, then Initialize loads the entry into the form and
 * the instance ShowEditView brings the form up. The form is closed when a start-up project run or
 * debugging starts, and the user is asked to confirm pending edits before a solution closes. A
 * user close drops all subscriptions and clears the shared instance, so the next call builds a
 * fresh handler.
 */
using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Common.Validation;
using Ranorex.Core.Repository;
using Ranorex.Libs.Threading;
using Cmd = ICSharpCode.SharpDevelop.Project.Commands;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Controls;
using System.Windows;
using Ranorex.Core.WinApi;
using System.Windows.Forms;

namespace Ranorex.Sharpdevelop
{
    class EditInSpyHandler
    {
        #region Private Members
        /// <summary>
        /// The one live handler, or null when none has been created yet or its form was closed with
        /// reason UserClosing, FormOwnerClosing or None.
        /// </summary>
        static EditInSpyHandler instance;
        /// <summary>
        /// The constructor pumps messages with DoEvents, so a second ShowEditView can arrive while
        /// the first is still running; this flag makes such nested calls return without doing
        /// anything.
        /// </summary>
        static bool isInShowCall;
        readonly SpyForm spyEditForm;
        /// <summary>
        /// Source passed to the last Initialize; SpyForm_ApplyPathRequested reads its repository
        /// editor view to report the change.
        /// </summary>
        IEntryEditSource activeEntryEditSource;
        #endregion Private Members

        #region Public Members
        internal static bool EditFormVisible
        {
            // False when no handler exists or it has no form.
            get { return instance?.spyEditForm?.Visible ?? false; }
        }

        internal static void ShowEditView(IEntryEditSource entryEntryEditSource, RxPath newItemRelPath = null)
        {
            if (isInShowCall)
            {
                return;
            }

            try
            {
                isInShowCall = true;

                if (instance == null)
                {
                    instance = new EditInSpyHandler();
                }
                else
                {
                    // If the form is open and the user declines to confirm the pending edits, the
                    // current form stays as it is and the new entry is not shown.
                    if (instance.spyEditForm.Visible && !instance.spyEditForm.ConfirmApplyOnPathChanged())
                    {
                        return;
                    }

                    // The old handler is torn down, including its static subscriptions, before a
                    // replacement is built, so the solution, run and debug events reach only the
                    // new one.
                    instance?.spyEditForm?.LeaveRepositoryEditMode();
                    instance?.CloseEditSpyForm();
                    instance?.UnregisterStaticEvents();
                    instance = new EditInSpyHandler();
                }

                instance.Initialize(entryEntryEditSource, newItemRelPath);
                instance.ShowEditView();
            }
            finally
            {
                // Reset in finally so the guard is cleared on every exit path, including the early
                // return above and exceptions.
                isInShowCall = false;
            }
        }
        #endregion Public Members

        #region Private Members
        /// <summary>
        /// Initializes the form.
        /// </summary>
        void Initialize(IEntryEditSource entryEntryEditSource, RxPath newItemRelPath = null)
        {
            //hide the form until all necessary initialization has been done
            if (spyEditForm.Visible)
            {
                spyEditForm.Hide();
            }

            // Both sources are weak references; TryGetTarget leaves the out value null when the
            // target is gone. The entry must still exist, which CheckNotNull enforces, while a
            // null data provider is passed on as it is.
            entryEntryEditSource.DataProvider.TryGetTarget(out IDataProvider dataProvider);
            entryEntryEditSource.RepositoryEntry.TryGetTarget(out IRepositoryEntry entry);
            entry.CheckNotNull("entry");

            // The path returned by EditRepositoryEntry is the base to which newItemRelPath is
            // appended with RxPath.Concat to form the form's CurrentPath; without newItemRelPath
            // the path set by EditRepositoryEntry is kept.
            RxPath repoFolderRelPath = spyEditForm.EditRepositoryEntry(entry, dataProvider);
            if (newItemRelPath != null)
            {
                spyEditForm.CurrentPath = RxPath.Concat(repoFolderRelPath, newItemRelPath);
            }
            
            activeEntryEditSource = entryEntryEditSource;

            // Subscribed once per handler; SpyForm_ApplyPathRequested removes it again through
            // UnregisterEvents as its first step.
            spyEditForm.ApplyPathRequested += SpyForm_ApplyPathRequested;
        }

        void ShowEditView()
        {
            // A visible form is only raised, a hidden one is shown owned by the workbench main
            // window, and a minimized one is restored afterwards.
            if (spyEditForm.Visible)
            {
                spyEditForm.BringToFront();
            }
            else
            {
                spyEditForm.Show(WorkbenchSingleton.MainWin32Window);
            }

            if (spyEditForm.WindowState == FormWindowState.Minimized)
            {
                spyEditForm.WindowState = FormWindowState.Normal;
            }
        }
        #endregion Private Members

        #region Initialize / Dispose

        private EditInSpyHandler()
        {
            spyEditForm = new SpyForm()
            {
                 StudioMode = true,
            };

            spyEditForm.InitSpyForm();

            //Block the caller's thread until the wpf-based window is loaded
            while (!spyEditForm.IsLoaded)
            {
                // DoEvents keeps the message loop running so the WPF content can finish loading
                // while this thread waits.
                System.Windows.Forms.Application.DoEvents();
                ThreadOps.TracedSleep(1);
            }

            // These static events keep this instance reachable; UnregisterStaticEvents removes
            // these three when the handler is replaced or the user closes the form.
            Cmd.RunSelectedStartUpProject.Starting += Execute_Starting;
            DebuggerService.DebugStarted += DebuggerService_DebugStarted;
            ProjectService.BeforeSolutionClosing += ProjectService_SolutionClosing;
            spyEditForm.FormClosing += SpyEditForm_FormClosing;
            spyEditForm.TrackingStarted += SpyEditForm_TrackingStarted;
            spyEditForm.TrackingStopped += SpyEditForm_TrackingStopped;
        }

        private void CloseEditSpyForm()
        {
            if (spyEditForm == null)
            {
                return;
            }

            spyEditForm.ShowRepoEditModeModifiedCancelButton = false;
            spyEditForm.Close();
        }
        #endregion Initialize / Dispose

        #region EventHandling
        private void DebuggerService_DebugStarted(object sender, EventArgs e)
        {
            // Starting debugging closes the edit form.
            CloseEditSpyForm();
        }

        private void Execute_Starting(object sender, EventArgs e)
        {
            // Running the start-up project closes the edit form.
            CloseEditSpyForm();
        }
        
        /// <summary>
        /// if project is about to be closed or solution about to be closed and
        /// Spy is open, close Spy
        /// </summary>
        private void ProjectService_SolutionClosing(object sender, SolutionCancelEventArgs e)
        {
            if (spyEditForm == null)
            {
                return;
            }

            // Declining the confirmation cancels the solution close; edit mode is left in either
            // case.
            if (!spyEditForm.ConfirmApplyOnPathChanged())
            {
                e.Cancel = true;
            }

            spyEditForm.LeaveRepositoryEditMode();
        }

        private void SpyEditForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // The close was already cancelled elsewhere, so nothing is torn down.
            if (e.Cancel)
            {
                return;
            }

            // For these close reasons the form is hidden, detached from its owner and taken out of
            // edit mode, the handler drops all its subscriptions, and clearing instance makes the
            // next ShowEditView build a new handler; other close reasons leave instance set.
            if(e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.FormOwnerClosing
                || e.CloseReason == CloseReason.None)
            {
                spyEditForm.Hide();
                spyEditForm.Owner = null;     
                spyEditForm.LeaveRepositoryEditMode();
                UnregisterEvents();
                UnregisterStaticEvents();
                instance = null;
            }
        }

        private void SpyEditForm_TrackingStarted(object sender, EventArgs e)
        {
            // The form can already be disposed when tracking events arrive, and then nothing is
            // done.
            if (spyEditForm == null || spyEditForm.IsDisposed)
            {
                return;
            }

            if (!spyEditForm.IsInInstantTrackingMode)
            {
                //minimize the main window if not in instant tracking mode
                WorkbenchSingleton.Workbench.MainWindow.WindowState = WindowState.Minimized;
            }
        }

        private void SpyEditForm_TrackingStopped(object sender, EventArgs e)
        {
            if (spyEditForm == null || spyEditForm.IsDisposed)
            {
                return;
            }

            if (!spyEditForm.IsInInstantTrackingMode)
            {
                //restore the form if not in instant tracking mode
                Win32.BringToForeground(WorkbenchSingleton.Workbench.MainWin32Window.Handle);
            }

            // The main window is activated before the spy form, so the spy form ends up active and
            // in front.
            WorkbenchSingleton.Workbench.MainWindow.Activate();
            spyEditForm.Activate();
        }

        /// <summary>
        /// Applies the entry edits into the underlying repository object and performs other necessary integration stuff.
        /// </summary>
        void SpyForm_ApplyPathRequested(object sender, EventArgs e)
        {
            // Detached first, so further ApplyPathRequested events on this form are ignored even
            // when the check below returns early.
            UnregisterEvents();

            var spyForm = spyEditForm;
            // Nothing is applied unless the form is in repository edit mode with an edited entry.
            if (!spyForm.RepositoryEditMode ||
                spyForm.EditedEntry == null)
            {
                return;
            }

            bool repoHasChanged = false;

            RxPath guiEditorPath = spyForm.RxPathEditor.CurrentPath;

            var rootedParentRepoFolder = spyForm.EditedEntry.GetBestRootedParentFolderOrSelf();
            // An entry that is its own best rooted parent folder takes the editor path as it is.
            if (rootedParentRepoFolder == spyForm.EditedEntry)
            {
                spyForm.EditedEntry.AbsolutePath = guiEditorPath;
                spyForm.EditedEntry.RobustPath = spyForm.RobustPath;
                repoHasChanged = true;
            }

            // The editor path is accepted only when it still starts with the rooted parent
            // folder's absolute path; for example, a root of /form with an edited path
            // /form/button is taken, while /dialog/button is refused with a message and the entry
            // keeps its path.
            if (rootedParentRepoFolder.AbsolutePath.IsPrefixOf(guiEditorPath))
            {
                spyForm.EditedEntry.AbsolutePath = guiEditorPath;
                spyForm.EditedEntry.RobustPath = spyForm.RobustPath;
                repoHasChanged = true;
            }
            else
            {
                MessageService.ShowMessage($"The base path prefix '{rootedParentRepoFolder.AbsolutePath?.ToString()}' cannot be changed here. To edit the basepath, please edit the path of the folder or appfolder the current item is contained in.");
            }

            // Telemetry is sent only if a path was assigned.
            if (repoHasChanged)
            {
                Core.RxTelemetry.Client.CoreEvents.Track(Contracts.Core.Telemetry.CoreEvent.SpyModuleDataChanged);
            }

            // The repository editor view is also held weakly; if it is gone, an error is logged
            // instead of reporting the change.
            activeEntryEditSource.RepositoryEditorView.TryGetTarget(out IRepositoryEditorView repositoryEditorView);
            if(repositoryEditorView != null)
            {
                repositoryEditorView.OnRepositoryChanged();
            }
            else
            {
                LoggingService.Error("AbstractViewContentWithRepository.editInSpy_PathModified: RepositoryEditor == null");
            }

            // The form is hidden and detached from its owner before CloseEditSpyForm closes it.
            spyForm.Hide();
            spyForm.Owner = null;
            CloseEditSpyForm();
        }

        void UnregisterEvents()
        {
            spyEditForm.ApplyPathRequested -= SpyForm_ApplyPathRequested;
        }

        private void UnregisterStaticEvents()
        {
            Cmd.RunSelectedStartUpProject.Starting -= Execute_Starting;
            DebuggerService.DebugStarted -= DebuggerService_DebugStarted;
            ProjectService.BeforeSolutionClosing -= ProjectService_SolutionClosing;
        }
        #endregion EventHandling
    }
}
