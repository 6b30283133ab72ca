/*
 * Keeps a single spy form for the studio, created lazily by GetMainView, and wires its events to
 * the workbench. Tracking minimises or restores the studio window. A close by the user only hides
 * the form. Requests from the form's element tree add the selected element, with or without its
 * sub-nodes, or filter leaf items to the repository editor of the active view. The bulk adds run
 * in a dialog, and a repository XML snapshot taken beforehand is restored when that dialog returns
 * Abort. Handlers are attached when the form is created; when the workbench unloads they are
 * detached and the form is closed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;

using Ranorex.Controls;
using Ranorex.Controls.Utils;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Libs.Threading;
using Ranorex.Libs.Xml;

using WindowState = System.Windows.WindowState;
using Win32 = Ranorex.Core.WinApi.Win32;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// SpyService managing the main SpyForm instance used within the studio.
    /// </summary>
    public static class SpyService
    {
        /// <summary>
        /// Last window state that was not minimised, reapplied when the form is shown or activated
        /// again; before any size change it is the enum default, Normal.
        /// </summary>
        static FormWindowState spyWindowState;
        static SpyForm spyForm;
        static ElementTreeAdv elementTree;
        /// <summary>
        /// Set for the duration of ShowMainView so that a nested call returns at once.
        /// </summary>
        static bool isInShowCall;

        /// <summary>
        /// Gets or creates the main SpyForm instance. 
        /// </summary>
        /// <returns>
        /// Returns a SpyForm instance.
        /// </returns>
        public static SpyForm GetMainView()
        {
            // The form is created only once; nothing here resets the field, which is why
            // ShowMainView checks IsDisposed and Disposing.
            if (spyForm == null) {
                spyForm = new SpyForm() {
                    StudioMode = true
                };
                
                // Handlers are attached only together with a new form, so they are not attached
                // twice.
                RegisterEventHandlers(spyForm);

                // add WorkbenchUnloaded event handler
                WorkbenchSingleton.WorkbenchUnloaded += WorkbenchSingleton_WorkbenchUnloaded;
            }
            return spyForm; 
        }

        /// <summary>
        /// Main View activated event.
        /// </summary>
        public static event EventHandler MainViewActivated;

        /// <summary>
        /// Main View visibility.
        /// </summary>
        public static bool MainViewVisible
        {
            get { return (spyForm != null && spyForm.Visible); }
        }

        /// <summary>
        /// Main View's RxPath editor instance.
        /// </summary>
        public static RxPathEditor RxPathEditor
        {
            get { return spyForm == null ? null : spyForm.RxPathEditor; }
        }
        
        /// <summary>
        /// Main View focused.
        /// </summary>
        public static bool MainViewHasFocus
        {
            get { return (spyForm != null && spyForm.ContainsFocus); }
        }

        /// <summary>
        /// Shows the main spy form. If the form is null, it will create the form an register all event handlers.
        /// </summary>
        public static void ShowMainView()
        {
            // A call made while another show is running does nothing; the finally block resets the
            // flag even when showing throws.
            if (isInShowCall)
                return;
            
            try {

                // The SAP bridge is set up here only when it needs no elevated privileges.
                if (!SapBridgeManager.HasElevatedPrivilegesRequired()) {
                    SapBridgeManager.Initialize();
                }
                
                isInShowCall = true;
                var form = GetMainView();

                if (!form.IsDisposed && !form.Disposing) {

                    // always ensure that minimize box is visible
                    form.MinimizeBox = true;

                    // ensure that the form is visible and active
                    if (!form.Visible) {
                        // A hidden form gets its tree refreshed before it is shown, and the
                        // remembered window state is applied after Show.
                        form.RefreshTree();
                        form.Show();
                        form.WindowState = spyWindowState;
                    } else if (!form.Focused) {
                        form.WindowState = spyWindowState;
                        form.Activate();
                    }

                    form.SwitchToElementTab();
                }
            }
            finally {
                isInShowCall = false;
            }
        }

        /// <summary>
        /// Answers the form's repository request with the repository of the editor in the active
        /// view, or null when that view has no repository editor.
        /// </summary>
        static ElementRepository spyForm_CurrentRepositoryRequested()
        {
            var editor = RepositoryUtil.GetRepositoryEditorByViewContent(WorkbenchSingleton.Workbench.ActiveViewContent);
            return (editor != null) ? editor.Repository : null;
        }

        static void SpyForm_ClientSizeChanged(object sender, EventArgs e) {
            SpyForm form = GetMainView();
            if (form.WindowState == FormWindowState.Minimized) {
                // don't remember minimized configuration so it can be closed and re-opened
                return;
            }
            spyWindowState = form.WindowState;
        }
       
        static void SpyForm_TrackingStarted(object sender, EventArgs e) {
            // reinitialize sap bridge
            SapBridgeManager.Initialize();
            // Only tracking outside instant mode minimises the studio window; TrackingStopped
            // brings the studio forward in that same case.
            if (!GetMainView().IsInInstantTrackingMode) {
                WorkbenchSingleton.Workbench.MainWindow.WindowState = WindowState.Minimized;    
            }
        }

        static void SpyForm_TrackingStopped(object sender, EventArgs e) {
            SpyForm form = GetMainView();
            if (!form.IsInInstantTrackingMode) {
                BringStudioToForeground();
            }
            // The studio window is activated first and the spy form second, so the spy form ends
            // up active.
            WorkbenchSingleton.MainWindow.Activate();
            form.Activate();
            
            // clean up
            SapBridgeManager.Clear();
        }
        
        static void BringStudioToForeground()
        {
            Win32.BringToForeground(WorkbenchSingleton.Workbench.MainWin32Window.Handle);
        }

        static void AddToRepository(RepositoryEditor repositoryEditor, ElementInfo info) {
            if (info != null && repositoryEditor != null)
                repositoryEditor.PerformDrop(info, true, false);
        }

        static void SpyForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close that another handler has already cancelled is left alone.
            if (e.Cancel)
                return;
            
            // for certain close reasons only hide the form instead of closing it
            if (e.CloseReason == CloseReason.UserClosing || e.CloseReason == CloseReason.FormOwnerClosing || e.CloseReason == CloseReason.None) {
                // User, owner and unknown close reasons hide the form through CloseMainForm; the
                // close is then cancelled except on owner closing, where the hidden form really
                // closes. Other reasons, such as shutdown, close the form without hiding it first.
                CloseMainForm();
                if (e.CloseReason != CloseReason.FormOwnerClosing) {
                    e.Cancel = true;
                }
            }
            
            // Runs for every close that was not already cancelled, whether the form ends up hidden
            // or closed.
            SapBridgeManager.Clear();
        }

        static void SpyForm_VisibleChanged(object sender, EventArgs e)
        {
            if (!spyForm.Visible)
                spyForm.BrowseLocalHost();
        }
               
        static void RegisterEventHandlers(SpyForm spy) {
            // Kept in a field so that the unload handler detaches from the same tree instance.
            elementTree = spy.ElementTree;
            elementTree.RequestRepositoryExport += elementTree_RequestRepositoryExport;
            elementTree.RequestRepositoryExportInclSubNodes += elementTree_RequestRepositoryExportInclSubNodes;
            elementTree.RequestRepositoryExportFilterLeafItems += elementTree_RequestRepositoryExportFilterLeafItems;

            spy.CurrentRepositoryRequested += spyForm_CurrentRepositoryRequested;
            spy.TrackingStarted += SpyForm_TrackingStarted;
			spy.TrackingStopped += SpyForm_TrackingStopped;
			spy.FormClosing += SpyForm_FormClosing;
			spy.VisibleChanged += SpyForm_VisibleChanged;
			spy.ClientSizeChanged += SpyForm_ClientSizeChanged;
            // Four form events all forward to MainViewActivated, so subscribers may be called
            // several times for one activation.
            spy.Activated += SpyForm_Activated;
            spy.Enter += SpyForm_Activated;
            spy.GotFocus += SpyForm_Activated;
            spy.Shown += SpyForm_Activated;
        }

        static void SpyForm_Activated(object sender, EventArgs e)
        {
            if(MainViewActivated!=null) {
                MainViewActivated(sender, e);
            }
        }

        /// <summary>
        /// Unregister the event handlers.
        /// </summary>
        static void WorkbenchSingleton_WorkbenchUnloaded(object sender, EventArgs e) {
            // Without a form, no handlers were attached.
            if(spyForm==null) {return; }
            spyForm.CurrentRepositoryRequested -= spyForm_CurrentRepositoryRequested;
            spyForm.TrackingStarted -= SpyForm_TrackingStarted;
            spyForm.TrackingStopped -= SpyForm_TrackingStopped;
            spyForm.FormClosing -= SpyForm_FormClosing;
            spyForm.VisibleChanged -= SpyForm_VisibleChanged;
            spyForm.ClientSizeChanged -= SpyForm_ClientSizeChanged;
            spyForm.Activated -= SpyForm_Activated;
            spyForm.Enter -= SpyForm_Activated;
            spyForm.GotFocus -= SpyForm_Activated;
            spyForm.Shown -= SpyForm_Activated;

            if (elementTree != null) {
                elementTree.RequestRepositoryExport -= elementTree_RequestRepositoryExport;
                elementTree.RequestRepositoryExportInclSubNodes -= elementTree_RequestRepositoryExportInclSubNodes;
                elementTree.RequestRepositoryExportFilterLeafItems -= elementTree_RequestRepositoryExportFilterLeafItems;
            }

            // The FormClosing handler is already detached here, so the hide-instead-of-close rule
            // no longer applies and the form really closes.
            spyForm.Close();
        }

        static void elementTree_RequestRepositoryExportFilterLeafItems(object sender, EventArgs e) {
            var editor = RepositoryUtil.GetRepositoryEditorByViewContent(WorkbenchSingleton.Workbench.ActiveViewContent);
            if (editor != null && editor.Repository != null) {
                // Internal repositories and repositories whose file exists qualify; a repository
                // with no file on disk is ignored.
                if (editor.Repository.IsInternal || File.Exists(editor.Repository.FileName))
                    AddFilterLeafItems(editor);
            }
        }

        static void AddFilterLeafItems(RepositoryEditor repositoryEditor) {
            try {
                // The snapshot, including unflushed screenshots, is taken before the dialog
                // changes anything, so an aborted dialog can restore both the repository content
                // and its file name.
                var xml = repositoryEditor.Repository.ToXmlDoc(true, RefScreenshotStoreMode.IncludeUnflushed, false);
                var repositoryFile = repositoryEditor.Repository.FileName;
                using (var adder = new AsynchAddFilterListItemsDialog(repositoryEditor, elementTree)) {
                    if (adder.ShowDialog(WorkbenchSingleton.MainWin32Window) == DialogResult.Abort && xml != null) {
                        repositoryEditor.RestoreRepository(ElementRepository.CreateFromXmlNode(xml), repositoryFile);

                    }
                }
                // The change notice is raised whatever the dialog returned.
                repositoryEditor.RaiseRepositoryChanged(true, true);
            } catch (Exception ex) {
                // Errors are shown to the user instead of leaving the element tree's event
                // handler.
                MessageService.ShowException(ex, "An unexpected error has occurred while adding repository items.");
            }
        }

        static void elementTree_RequestRepositoryExport(object sender, EventArgs e) {
            AddSelectedElementToActiveRepository(false);
        }

        /// <summary>
        /// Adds the current selected element in SpyForm to an existing repository.
        /// </summary>
        /// <param name="withSubNodes">If true, also export all sub-nodes.</param>
        static void AddSelectedElementToActiveRepository(bool withSubNodes)
        {
            // add active tree item to repository
            var editor = RepositoryUtil.GetRepositoryEditorByViewContent(WorkbenchSingleton.Workbench.ActiveViewContent);
            if (editor != null && editor.Repository != null) {
                // add repository item only if file already exists
                if (editor.Repository.IsInternal || File.Exists(editor.Repository.FileName)) {

                    var tree = spyForm.ElementTree;
                    // The info is built from the tree's current element and the RxPath editor; a
                    // null result ends the request without changes.
                    var info = RepositoryExportPathResolver.CreateElementInfoForRepositoryExport(tree.CurrentElement, spyForm.RxPathEditor, tree.CurrentElementInfo,"ElementTree");

                    if (info == null)
                        return;

                    if(withSubNodes)
                    {
                        AddToRepositoryInclSubNodes(editor, info);
                        return;
                    }

                    // if reference element is available, capture a surrounding area with all its children
                    if (info.LiveReferenceElement != null && info.LiveReferenceElement.IsRemote==false) {
                        // For a local live element, the foreground window is saved, the element is
                        // made visible and given 100 ms, the screenshot with its surrounding area
                        // is taken, and the saved window is brought back to the front.
                        var foregroundWin = Win32.GetForegroundWindow();
                        tree.CurrentElement.EnsureVisible();
                        ThreadOps.TracedSleep(100);
                        Bitmap referenceImage;
                        Imaging.CaptureDesktopImagesWithSurroundingArea(info.LiveReferenceElement, null, Color.Empty, ControlsUtil.RepoRefImageBorderColor, ControlsUtil.RepoRefImageAlpha, out referenceImage);
                        info.ReferenceImage = referenceImage;
                        Win32.SetForegroundWindow(foregroundWin);
                    } else {
                        // A remote element, or none, gets an automatic image of the current tree
                        // element instead.
                        info.ReferenceImage = Imaging.CaptureImageAuto(tree.CurrentElement, false);
                    }

                    AddToRepository(editor, info);
                }
            }
        }
        
        static void elementTree_RequestRepositoryExportInclSubNodes(object sender, EventArgs e)
        {
            AddSelectedElementToActiveRepository(true);
        }

        /// <summary>
        /// Recursively export the element to given repository
        /// </summary>
        /// <param name="repositoryEditor">The repository editor instance.</param>
        /// <param name="info">The export element info instance.</param>
        static void AddToRepositoryInclSubNodes(RepositoryEditor repositoryEditor, ElementInfo info)
        {
            // Does nothing without an info or an editor; otherwise it uses the same snapshot and
            // restore-on-Abort steps as AddFilterLeafItems.
            if(info != null && repositoryEditor != null)
            {
                var xml = repositoryEditor.Repository.ToXmlDoc(true, RefScreenshotStoreMode.IncludeUnflushed, false);
                var repositoryFile = repositoryEditor.Repository.FileName;
                using (var model = new AsynchDropElementsDialog(repositoryEditor, info, elementTree))
                {
                    if (model.ShowDialog(WorkbenchSingleton.MainWin32Window) == DialogResult.Abort && xml != null)
                    {
                        repositoryEditor.RestoreRepository(ElementRepository.CreateFromXmlNode(xml), repositoryFile);
                    }
                    
                }
                
                repositoryEditor.RaiseRepositoryChanged(true, true);
            }
            
        }

        static void CloseMainForm() {
            if (spyForm == null)
                return;
            
            // The studio is brought to the front before the form is hidden, so the studio is in
            // front once the form is gone.
            BringStudioToForeground();
            spyForm.Hide();
        }
    }
}
