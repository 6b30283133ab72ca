/*
 * Adapts an external source-control provider, reached through an SCCWrapper, to SharpDevelop's
 * AbstractSourceControl contract for check-in, checkout, revert, diff, history, add, rename and
 * status queries. The constructor registers a file-type override and a merge tool and then creates
 * the wrapper. From then on every command calls sccWrapper with MainHwnd as the parent window and
 * sorts any SCCProviderException by its ErrorCode: some codes are only logged, others are shown,
 * and some lead to a checkout-and-retry. Status requests fill the inherited fileStatusCache
 * through GetFileInfos and SetFileState. Opening or adding a project updates offlineMode,
 * SourceControlService.CurrentSourceControl and SCCProviderService.CurrentProjectInfo together.
 * Dispose tears down the wrapper and sets Disposed, after which status queries return nothing.
 */
namespace Ranorex.Addins
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    
    using ICSharpCode.Core;
    using ICSharpCode.SharpDevelop.SourceControl;
    using ICSharpCode.SharpDevelop.Project;
    using ICSharpCode.SharpDevelop.Gui;
    using ICSharpCode.SharpDevelop.Dom;
    using ICSharpCode.SharpDevelop;
    
using Ranorex.Libs.Domain;

    /// <summary>
    /// This class can be a root object for a subsystem  and can make the plugin 
    /// added in SharpDevelop using the addin file.
    /// </summary>
    internal sealed class SCCProvider : AbstractSourceControl
    {
        /// <summary>
        /// Provider error codes, compared against SCCProviderException.ErrorCode in the catch
        /// blocks below; each command decides for itself which codes are shown, only logged or
        /// retried.
        /// </summary>
        private const int SccErrorInitializeFailed = -1;
        private const int SccErrorNotCheckedOut = -4;
        private const int SccErrorAlreadyCheckedOut = -5;
        private const int SccErrorAccessFailure = -8;
        private const int SccErrorFileNotControlled = -11;
        private const int SccErrorFileIsCheckedOut = -12;
        private const int SccErrorNonSpecific = -15;
        private const int SccErrorInvalidUser = -21;
        private const int SccErrorInvalidFilePath = -24;
        private const int SccErrorFileNotExist = -28;
        private const int SccErrorCannotCloseAll = -1000;

        /// <summary>
        /// Compared against the value returned by sccWrapper.Diff in SetFileState to decide whether
        /// a controlled file is marked modified.
        /// </summary>
        private const int SccInfoFileDiffers = 6;

        /// <summary>
        /// Open flags for OpenProject: silent when binding an existing project, create-if-new when
        /// adding one, and none in CheckoutExistingProject.
        /// </summary>
        private const int SccOpenNone = 0;
        private const int SccOpenCreateIfNew = 1;
        private const int SccOpenSilent = 2;

        /// <summary>
        /// Passed to sccWrapper.GetFiles by GetLatestVersionRecursive for both directory and file
        /// inputs.
        /// </summary>
        private const int SccGetAllRecursive = 3;

        /// <summary>
        /// SccDiffNone is used for the user-facing FileDiff command; SccDiffQuickTime is used for
        /// the status check in SetFileState.
        /// </summary>
        private const int SccDiffNone = 0;
        private const int SccDiffQuickTime = 32;

        private readonly SCCProviderInfo info;
        /// <summary>
        /// Stays null if the SCCWrapper constructor throws in InitializeInternal, and is set to
        /// null by a successful Uninitialize; only CheckoutExistingProject, AddSolutionOrProject,
        /// IsSourceControlled and Uninitialize test it for null.
        /// </summary>
        private SCCWrapper sccWrapper;
        /// <summary>
        /// The merge resolver gets its RepoBlobStoreMergeTool registration in the constructor.
        /// </summary>
        private readonly ICustomMergeResolver customMergeResolver = new TFSCustomMergeResolver();

        /// <summary>
        /// Static, so all instances share it; keys include the leading dot because lookups use
        /// Path.GetExtension. The default string comparer is ordinal, so an extension that differs
        /// only in case falls back to SCC_FILETYPE_AUTO.
        /// </summary>
        private static readonly IDictionary<string, SCCAPI.SCCFileType> fileExtToTypeDict = new Dictionary<string, SCCAPI.SCCFileType>();

        public SCCProvider(SCCProviderInfo providerInfo)
        {
            info = providerInfo;
            // Indexer assignment rather than Add, so constructing a second provider overwrites the
            // same entry instead of throwing on a duplicate key.
            fileExtToTypeDict["." + FileExtensions.ImageBlobExtension] = SCCAPI.SCCFileType.SCC_FILETYPE_TEXT;
            customMergeResolver.Register(new RepoBlobStoreMergeTool());
            // Runs last; if it fails it shows the error and returns normally, so the provider
            // exists with a null sccWrapper.
            InitializeInternal(providerInfo);
        }

        /// <summary>
        /// Checked by GetFileInfos and SetFileState so that status queries arriving after Dispose
        /// make no provider calls.
        /// </summary>
        public bool Disposed { get; private set; }

        public SCCProviderInfo Info
        {
            get
            {
                return info;
            }
        }

        public override string Name
        {
            get
            {
                return info.Name;
            }
        }

        public override bool CanBeReadOnlyOnFileSystem
        {
            get
            {
                return true;
            }
        }

        #region Helper methods

        /// <summary>
        /// Worked out again on every access: the workbench main window handle when Win32.IsWindow
        /// accepts it, otherwise the handle of SCCProviderService.DummyParentForm, so provider
        /// dialogs get a parent even before the workbench window exists or after it is gone.
        /// </summary>
        internal IntPtr MainHwnd
        {
            get
            {
                if (Ranorex.Core.WinApi.Win32.IsWindow(ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.MainWin32Window.Handle))
                {
                    return ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton.MainWin32Window.Handle;
                }
                else
                {
                    return SCCProviderService.DummyParentForm.Handle;
                }
            }
        }

        #endregion

        /// <summary>
        /// Uninitialize catches every exception itself, so Disposed is set even when tearing down
        /// the wrapper failed.
        /// </summary>
        public void Dispose()
        {
            LoggingService.Trace("Calling SCCProvider.Dispose");
            Uninitialize();
            Disposed = true;
        }

        #region Common SCC commands

        /// <summary>
        /// Calls CheckinInternal first and recovers by error code. SccErrorNotCheckedOut leads to a
        /// second checkout-and-check-in of the modified files. SccErrorNonSpecific leads to binding
        /// an uncontrolled project found outside the solution directory. Any other provider error
        /// is shown. Returns the paths the provider accepted, or an empty array.
        /// </summary>
        public string[] Checkin(string[] fileNames, string comment)
        {
            WorkbenchSingleton.AssertMainThread();
            // Starts empty so that every failure path returns an empty array instead of null.
            var result = new string[] { };

            try
            {
                result = this.CheckinInternal(fileNames, comment);
            }
            catch (SCCProviderException ex)
            {
                // CheckinInternal already retries once on this code, so reaching here means that
                // retry also failed.
                if (ex.ErrorCode == SccErrorNotCheckedOut)
                {
                    // What counts as modified depends on SCCOptions.EnableFileModifiedCheck (see
                    // the GetModifiedFiles override), so this list can differ from the one
                    // CheckinInternal used.
                    var modifiedFiles = this.GetModifiedFiles(fileNames);

                    if (modifiedFiles.Length > 0)
                    {
                        foreach (var file in modifiedFiles)
                        {
                            // Each file is checked out separately and failures are ignored, so one
                            // bad file does not stop the others.
                            this.TryCheckoutInternal(file);
                        }

                        try
                        {
                            // Only the modified subset is retried, so files that were added but
                            // not modified are left out of this second attempt.
                            result = this.CheckinInternal(modifiedFiles, comment);
                        }
                        catch (Exception retryWithAnotherCheckoutException)
                        {
                            MessageService.ShowWarning(retryWithAnotherCheckoutException.Message);
                        }
                    }
                }
                else if (ex.ErrorCode == SccErrorNonSpecific)
                {
                    try
                    {
                        // Without an open solution nothing is tried, and the original exception is
                        // only logged below.
                        if (ProjectService.OpenSolution != null)
                        {
                            string solutionPath = ProjectService.OpenSolution.Directory;
                            // Only the first matching file is used, so at most one project gets
                            // bound per check-in.
                            string unversionedFile = GetFirstUnversionedFileOutsideBaseDir(solutionPath, fileNames);
                            if (unversionedFile != null)
                            {
                                MSBuildBasedProject addedProject = ProjectService.OpenSolution.FindProjectContainingFile(unversionedFile) as MSBuildBasedProject;
                                if (addedProject != null)
                                {
                                    SCCProviderProjectInfo scc_info = SCCProviderUtil.GetProjectInfo(addedProject);
                                    if (scc_info != null)
                                    {
                                        // LocalPath is overwritten with the project directory
                                        // before binding, whatever SCCProviderUtil.GetProjectInfo
                                        // returned.
                                        scc_info.LocalPath = addedProject.Directory;
                                        // AddSolutionOrProject catches its own exceptions; on
                                        // failure it clears
                                        // SourceControlService.CurrentSourceControl rather than
                                        // throwing.
                                        this.AddSolutionOrProject(scc_info, string.Empty);
                                        string[] addedItems = SourceControlUtil.GetFileProjectItemsFileName(addedProject);
                                        if (addedItems.Length > 0)
                                        {
                                            // The result becomes all file items of the newly bound
                                            // project, checked in with an empty comment, rather
                                            // than the caller's fileNames.
                                            result = this.CheckinInternal(addedItems, string.Empty);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception internalEx)
                    {
                        LoggingService.Error(internalEx);
                    }
                    // The original exception is logged whether or not the recovery above worked.
                    LoggingService.Error(ex);
                }
                else
                {
                    MessageService.ShowError(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
                // Overlay icons are refreshed only on this non-provider exception path.
                OverlayIconManager.RefreshOverlayIcons();
            }

            return result;
        }

        /// <summary>
        /// Returns the controlled files handed to the provider, or an empty array after any
        /// exception. For SccErrorAlreadyCheckedOut, a single file shows the provider's own message
        /// and several files show a generic warning.
        /// </summary>
        public string[] Checkout(string[] fileNames, string comment)
        {
            try
            {
                return CheckoutInternal(fileNames, comment);
            }
            catch (SCCProviderException ex)
            {
                if (ex.ErrorCode == SccErrorAlreadyCheckedOut)
                {
                    if (fileNames.Length == 1)
                    {
                        MessageService.ShowWarning(ex.Message);
                    }
                    else
                    {
                        MessageService.ShowWarning("The 'Checkout' call contains files which are already checked out.");
                    }
                }
                else
                {
                    LoggingService.Error(ex);
                    MessageService.ShowWarning(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }

            return new string[] { };
        }

        /// <summary>
        /// Reverts only the files that GetCheckedOutOrModifiedFiles selects, then reloads any open
        /// views of them from disk. The returned list holds those candidates even if
        /// sccWrapper.Uncheckout returns false.
        /// </summary>
        public string[] Uncheckout(string[] fileNames)
        {
            WorkbenchSingleton.AssertMainThread();
            var result = new string[] { };

            try
            {
                result = GetCheckedOutOrModifiedFiles(fileNames);
                if (result.Length > 0)
                {
                    // The watcher stays disabled for these paths until the finally block, which
                    // re-enables it even when the provider throws.
                    SourceControlUtil.DisableFileWatcher(result);
                    if (sccWrapper.Uncheckout(result, MainHwnd))
                    {
                        foreach (var filePath in result)
                        {
                            var view = FileService.GetOpenFile(filePath);
                            if (view != null)
                            {
                                foreach (var file in view.Files)
                                {
                                    // A revert can remove a file from disk, so only files that
                                    // still exist are reloaded.
                                    if (File.Exists(file.FileName))
                                    {
                                        file.ReloadFromDisk();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (SCCProviderException ex)
            {
                if (ex.ErrorCode != SccErrorNonSpecific)
                {
                    MessageService.ShowError(ex.Message);
                }
                else
                {
                    LoggingService.Error(ex);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
            finally
            {
                // If GetCheckedOutOrModifiedFiles threw, result is still the empty array, so
                // nothing is re-enabled.
                SourceControlUtil.EnableFileWatcher(result);
            }

            return result;
        }

        public void FileDiff(string fileName)
        {
            try
            {
                LoggingService.Trace("Calling SCCProvider.FileDiff");
                // The value returned by Diff is ignored here, unlike in SetFileState where it
                // decides the modified state.
                sccWrapper.Diff(fileName, SccDiffNone, MainHwnd);
            }
            catch (SCCProviderException ex)
            {
                if (ex.ErrorCode != SccErrorNonSpecific)
                {
                    MessageService.ShowError(ex.Message);
                }
                else
                {
                    LoggingService.Error(ex);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        public void GetLatestVersion(string fileName)
        {
            // A single file goes through the same path as a list.
            GetLatestVersionRecursive(new string[] { fileName });
        }

        public void GetLatestVersionRecursive(string[] paths)
        {
            try
            {
                LoggingService.Trace("Calling SCCProvider.GetLatestVersionRecursive");
                // When SourceControlUtil.GetDirs yields any entries, only those are fetched. The
                // raw paths are used only when it yields none, and an empty paths array makes no
                // provider call.
                var dirs = SourceControlUtil.GetDirs(paths);
                if (dirs.Length > 0)
                {
                    sccWrapper.GetFiles(dirs, SccGetAllRecursive, MainHwnd);
                }
                else if (paths.Length > 0)
                {
                    sccWrapper.GetFiles(paths, SccGetAllRecursive, MainHwnd);
                }
            }
            catch (SCCProviderException ex)
            {
                if (ex.ErrorCode != SccErrorNonSpecific)
                {
                    MessageService.ShowError(ex.Message);
                }
                else
                {
                    LoggingService.Error(ex);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        public void History(string[] fileNames)
        {
            // Provider errors are routed the same way as in FileDiff: SccErrorNonSpecific is
            // logged and every other code is shown.
            WorkbenchSingleton.AssertMainThread();
            try
            {
                sccWrapper.History(fileNames, MainHwnd);
            }
            catch (SCCProviderException ex)
            {
                if (ex.ErrorCode != SccErrorNonSpecific)
                {
                    MessageService.ShowError(ex.Message);
                }
                else
                {
                    LoggingService.Error(ex);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        /// <summary>
        /// Binds and silently opens an existing provider project. On success the provider becomes
        /// current; on a false result both current references are cleared. On connection-type
        /// errors the solution is kept open offline.
        /// </summary>
        public void OpenSolutionOrProject(SCCProviderProjectInfo projectInfo)
        {
            WorkbenchSingleton.AssertMainThread();
            try
            {
                // Short-circuit &&: OpenProject is called only when GetProjectPath found a
                // binding, and GetProjectPath is told not to create one.
                if (sccWrapper.GetProjectPath(projectInfo, false, MainHwnd) &&
                    sccWrapper.OpenProject(projectInfo, SccOpenSilent, MainHwnd))
                {
                    offlineMode = false;
                    SourceControlService.CurrentSourceControl = this;
                    SCCProviderService.CurrentProjectInfo = projectInfo;
                }
                else
                {
                    SourceControlService.CurrentSourceControl = null;
                    SCCProviderService.CurrentProjectInfo = null;
                }

            }
            catch (Exception ex)
            {
                var sccEx = ex as SCCProviderException;
                if (sccEx != null)
                {
                    // These five codes are treated as a failure to reach the server; for them
                    // offlineMode is set and CurrentSourceControl is left as it was.
                    if (sccEx.ErrorCode == SccErrorNonSpecific ||
                        sccEx.ErrorCode == SccErrorAccessFailure ||
                        sccEx.ErrorCode == SccErrorInvalidUser ||
                        sccEx.ErrorCode == SccErrorInvalidFilePath ||
                        sccEx.ErrorCode == SccErrorInitializeFailed)
                    {
                        offlineMode = true;
                        // The main window is made topmost only while the warning is shown, then
                        // reset.
                        WorkbenchSingleton.Workbench.MainWindow.Topmost = true;
                        WorkbenchSingleton.Workbench.MainWindow.Focus();
                        MessageService.ShowWarning("Could not connect to Source Control server. This solution will be opened offline.");
                        WorkbenchSingleton.Workbench.MainWindow.Topmost = false;
                        return;
                    }
                }

                // Other failures clear CurrentSourceControl but leave
                // SCCProviderService.CurrentProjectInfo unchanged.
                SourceControlService.CurrentSourceControl = null;
                MessageService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Returns the provider's result. SccErrorFileIsCheckedOut gives false with no message or
        /// log; other errors are reported and also give false.
        /// </summary>
        public bool Remove(string[] fileNames)
        {
            try
            {
                return sccWrapper.SccRemove(fileNames, MainHwnd);
            }
            catch (SCCProviderException ex)
            {
                if (ex.ErrorCode == SccErrorFileIsCheckedOut)
                {
                    return false;
                }
                if (ex.ErrorCode != SccErrorNonSpecific)
                {
                    MessageService.ShowError(ex.Message);
                }
                else
                {
                    LoggingService.Error(ex);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }

            return false;
        }

        /// <summary>
        /// Returns false on every failure. For SccErrorNonSpecific the status of newFileName is
        /// looked up: a known status is reported as the target already being under source control,
        /// and an unknown one is only logged.
        /// </summary>
        public bool Rename(string fileName, string newFileName)
        {
            WorkbenchSingleton.AssertMainThread();
            try
            {
                return sccWrapper.SccRename(fileName, newFileName, MainHwnd);
            }
            catch (SCCProviderException ex)
            {
                if (ex.ErrorCode == SccErrorNonSpecific)
                {
                    // Uses the base single-file GetStatus, which fills fileStatusCache as a side
                    // effect.
                    if (this.GetStatus(newFileName) != StatusKind.Unknown)
                    {
                        MessageService.ShowError("File '" + newFileName + "' is already under source control.");
                        return false;
                    }
                    else
                    {
                        LoggingService.Error(ex);
                    }
                }
                else
                {
                    MessageService.ShowError(ex.Message);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }

            return false;
        }

        /// <summary>
        /// Renames each key to its value inside a provider batch. The first failing rename leaves
        /// the loop, so the remaining pairs are not attempted.
        /// </summary>
        public void Rename(IDictionary<string, string> renameFiles)
        {
            try
            {
                sccWrapper.BeginBatch();
                foreach (var item in renameFiles)
                {
                    this.sccWrapper.SccRename(item.Key, item.Value, MainHwnd);
                }
                this.sccWrapper.EndBatch();
            }
            catch (SCCProviderException ex)
            {
                MessageService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        /// <summary>
        /// Binds the directory as a new SCCProviderProjectInfo with the four-argument
        /// GetProjectPath overload and opens it with SccOpenNone. On success it makes the provider
        /// current and checks out the project's files. Returns false when there is no wrapper or on
        /// any failure.
        /// </summary>
        public bool CheckoutExistingProject(string directory)
        {
            WorkbenchSingleton.AssertMainThread();
            bool result = false;
            if (sccWrapper == null)
            {
                return result;
            }

            try
            {
                SCCProviderProjectInfo projectInfo = new SCCProviderProjectInfo();
                projectInfo.LocalPath = directory;
                result = sccWrapper.GetProjectPath(projectInfo, false, false, MainHwnd) &&
                    sccWrapper.OpenProject(projectInfo, SccOpenNone, MainHwnd);
                if (result)
                {
                    offlineMode = false;
                    SourceControlService.CurrentSourceControl = this;
                    SCCProviderService.CurrentProjectInfo = projectInfo;
                    // Runs after the current references are set, so a checkout failure here still
                    // leaves the project bound while result stays true.
                    sccWrapper.CheckoutProjectFiles(projectInfo.LocalPath, MainHwnd);
                }
            }
            catch (SCCProviderException ex)
            {
                ShowErrorIgnoreNonSpecific(ex);
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }

            return result;
        }

        public void GetCommandOptions(SCCAPI.SCCCOMMAND command)
        {
            try
            {
                // Unlike most commands here, every SCCProviderException is shown,
                // SccErrorNonSpecific included; the same holds for RunScc and Properties.
                sccWrapper.GetCommandOptions(command, MainHwnd);
            }
            catch (SCCProviderException ex)
            {
                MessageService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        public void RunScc(string[] fileNames)
        {
            try
            {
                sccWrapper.RunScc(fileNames, MainHwnd);
            }
            catch (SCCProviderException ex)
            {
                MessageService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        public void Properties(string fileName)
        {
            try
            {
                sccWrapper.SccProperties(fileName, MainHwnd);
            }
            catch (SCCProviderException ex)
            {
                MessageService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Adds only the files that are not yet controlled. Returns them when the provider reports
        /// success, and null in every other case, including when nothing needed adding, so callers
        /// must check for null.
        /// </summary>
        public string[] AddFiles(string[] fileNames)
        {
            WorkbenchSingleton.AssertMainThread();
            try
            {
                var files = GetUncontrolledFiles(fileNames);
                if (files.Length > 0)
                {
                    if (AddFilesInternal(files))
                    {
                        return files;
                    }
                }
            }
            catch (SCCProviderException ex)
            {
                MessageService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }

            return null;
        }

        /// <summary>
        /// Without a wrapper it shows the provider-not-found dialog. Otherwise it lets
        /// GetProjectPath create a binding and opens the project with SccOpenCreateIfNew.
        /// CurrentSourceControl is cleared whenever the project cannot be bound or opened.
        /// </summary>
        public void AddSolutionOrProject(SCCProviderProjectInfo projectInfo, string comment)
        {
            WorkbenchSingleton.AssertMainThread();
            try
            {
                if (sccWrapper == null)
                {
                    using (SCCProviderNotFoundFormNew form = new SCCProviderNotFoundFormNew())
                    {
                        form.ShowDialog();
                    }
                    SourceControlService.CurrentSourceControl = null;
                    return;
                }

                if (!sccWrapper.GetProjectPath(projectInfo, true, MainHwnd) ||
                    !sccWrapper.OpenProject(projectInfo, SccOpenCreateIfNew, MainHwnd))
                {
                    SourceControlService.CurrentSourceControl = null;
                    return;
                }

                offlineMode = false;
                SourceControlService.CurrentSourceControl = this;
                // The provider properties are set before CurrentProjectInfo is published.
                SCCProviderUtil.SetSCCProviderProperties(projectInfo);
                SCCProviderService.CurrentProjectInfo = projectInfo;
            }
            catch (SCCProviderException ex)
            {
                ShowErrorIgnoreNonSpecific(ex);
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        /// <summary>
        /// Any exception gives false. A true result means OpenProject was called and succeeded, but
        /// CurrentSourceControl and CurrentProjectInfo are not touched.
        /// </summary>
        public bool IsSourceControlled(SCCProviderProjectInfo projectInfo)
        {
            try
            {
                return sccWrapper != null &&
                    sccWrapper.GetProjectPath(projectInfo, false, MainHwnd) &&
                    sccWrapper.OpenProject(projectInfo, SccOpenSilent, MainHwnd);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only resolves the binding and never opens the project; a null wrapper or any provider
        /// error gives false through the catch.
        /// </summary>
        public bool TryBindProject(SCCProviderProjectInfo projectInfo)
        {
            try
            {
                return sccWrapper.GetProjectPath(projectInfo, false, MainHwnd);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only when CloseProject returns without throwing.
        /// </summary>
        public bool TryCloseProject()
        {
            try
            {
                sccWrapper.CloseProject();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tries one batch checkout first; if it throws, each file is tried on its own and those
        /// failures are ignored. The caller gets no result.
        /// </summary>
        public void TryCheckout(string[] fileNames)
        {
            try
            {
                sccWrapper.Checkout(fileNames, string.Empty, MainHwnd);
            }
            catch (Exception)
            {
                foreach (var item in fileNames)
                {
                    TryCheckoutInternal(item);
                }
            }
        }

        /// <summary>
        /// Determines whether a file is modified or unmodified under source control.
        /// </summary>
        public bool IsFileDirty(string fileName)
        {
            // Goes through GetModifiedFiles, so with EnableFileModifiedCheck off a file counts as
            // dirty as soon as it is checked out, whether or not it changed.
            return (GetModifiedFiles(new string[] { fileName }).Length > 0);
        }

        public override string[] GetModifiedFiles(string[] fileNames)
        {
            // With the content check off, the modified list is built from the CheckedOut and
            // CheckedOutModified states and no diff is done.
            if (!SCCOptions.EnableFileModifiedCheck)
            {
                return GetFiles(fileNames, new StatusKind[] { StatusKind.CheckedOut, StatusKind.CheckedOutModified });
            }
            return base.GetModifiedFiles(fileNames);
        }

        public override string[] GetCheckedOutFiles(string[] fileNames)
        {
            // Paired with GetModifiedFiles: with the option off, checked-out files are reported
            // only as modified and this list is always empty.
            if (!SCCOptions.EnableFileModifiedCheck)
            {
                return new string[] { };
            }
            return base.GetCheckedOutFiles(fileNames);
        }

        /// <summary>
        /// Filters the input down to controlled files and calls the provider only when any remain.
        /// Returns the filtered list even when it is empty; provider exceptions go up to Checkout.
        /// </summary>
        protected override string[] CheckoutInternal(string[] fileNames, string comment)
        {
            WorkbenchSingleton.AssertMainThread();
            var controlledFiles = GetControlledFiles(fileNames);
            if (controlledFiles.Length > 0)
            {
                sccWrapper.Checkout(controlledFiles, comment, MainHwnd);
            }
            return controlledFiles;
        }

        /// <summary>
        /// Queries the provider only for files that need it and merges the results into
        /// fileStatusCache. Example: for {a, b} with useCachedData true and only a cached, just b
        /// is queried; if that query throws, the result holds only a. Files never cached are absent
        /// from the result rather than mapped to Unknown, and cache entries are overwritten but
        /// never removed here.
        /// </summary>
        protected override IDictionary<string, StatusKind> GetStatus(string[] fileNames, bool useCachedData, params object[] additionalOptions)
        {
            var filesToCheck = new List<string>();
            if (!useCachedData)
            {
                filesToCheck.AddRange(fileNames);
            }
            else
            {
                foreach (var file in fileNames)
                {
                    StatusKind status;
                    if (!fileStatusCache.TryGetValue(file, out status))
                    {
                        filesToCheck.Add(file);
                    }
                }
            }

            try
            {
                if (filesToCheck.Count > 0)
                {
                    bool forceModifiedCheck = false;
                    // The diff check is forced only when the first extra option is exactly the
                    // string "forceModifiedCheck"; any other value is ignored.
                    if (additionalOptions.Length > 0 && (additionalOptions[0] as string) == "forceModifiedCheck")
                    {
                        forceModifiedCheck = true;
                    }
                    var fileInfos = GetFileInfos(filesToCheck.ToArray(), forceModifiedCheck);

                    foreach (var fileInfo in fileInfos)
                    {
                        fileStatusCache[fileInfo.FileName] = fileInfo.FileState;
                    }
                }
            }
            catch (Exception ex) /* IndexOutOfRange due to invalid messages when logging-in first time */
            {
                LoggingService.Error(ex.Message);
            }

            var result = new Dictionary<string, StatusKind>();
            foreach (var item in fileNames)
            {
                StatusKind status;
                if (fileStatusCache.TryGetValue(item, out status))
                {
                    result[item] = status;
                }
            }
            return result;
        }

        #region Private

        /// <summary>
        /// Returns an array aligned by index with fileNames, as AddFiles expects. Each entry is
        /// SCC_FILETYPE_AUTO unless the extension is in fileExtToTypeDict; for example a ".cs" file
        /// stays AUTO, while an image blob file is sent as SCC_FILETYPE_TEXT.
        /// </summary>
        private static SCCAPI.SCCFileType[] GetFileTypesArray(string[] fileNames)
        {
            var result = new SCCAPI.SCCFileType[fileNames.Length];
            for (int i = 0; i < fileNames.Length; i++)
            {
                result[i] = SCCAPI.SCCFileType.SCC_FILETYPE_AUTO;
                SCCAPI.SCCFileType type;
                if (fileExtToTypeDict.TryGetValue(Path.GetExtension(fileNames[i]), out type))
                {
                    result[i] = type;
                }
            }
            return result;
        }

        /// <summary>
        /// Same routing as the inline catch blocks: SccErrorNonSpecific is logged and every other
        /// code is shown.
        /// </summary>
        private static void ShowErrorIgnoreNonSpecific(SCCProviderException ex)
        {
            if (ex.ErrorCode != SccErrorNonSpecific)
            {
                MessageService.ShowError(ex.Message);
            }
            else
            {
                LoggingService.Error(ex);
            }
        }

        private void InitializeInternal(SCCProviderInfo providerInfo)
        {
            try
            {
                // Built from providerInfo.FileName, the current Windows user name and MainHwnd; on
                // failure the error is shown and sccWrapper stays null.
                sccWrapper = new SCCWrapper(providerInfo.FileName, Environment.UserName, MainHwnd);
            }
            catch (SCCProviderException ex)
            {
                MessageService.ShowError(ex.Message);
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        /// <summary>
        /// Returns the first entry, in array order, that is not a directory, lies outside baseDir
        /// and has a queried status of zero; otherwise null. Each file is queried on its own, and
        /// query exceptions reach Checkin, which logs them.
        /// </summary>
        private string GetFirstUnversionedFileOutsideBaseDir(string baseDir, string[] fileNames)
        {
            foreach (var item in fileNames)
            {
                if (!FileUtility.IsDirectory(item) && !FileUtility.IsBaseDirectory(baseDir, item) && 
                    ((SCCAPI.SccStatus)sccWrapper.SccQueryInfo(new string[] { item })[item]) == 0 /* SCC_STATUS_NOTCONTROLLED */)
                {
                    return item;
                }
            }

            return null;
        }

        private void Uninitialize()
        {
            try
            {
                if (sccWrapper != null)
                {
                    // If this throws, the assignment below is skipped and sccWrapper keeps its old
                    // value.
                    sccWrapper.Uninitialize();
                }
                sccWrapper = null;
            }
            catch (SCCProviderException ex)
            {
                // SccErrorCannotCloseAll and SccErrorInitializeFailed are only logged during
                // teardown; other codes are shown.
                if (ex.ErrorCode != SccErrorCannotCloseAll && ex.ErrorCode != SccErrorInitializeFailed)
                {
                    MessageService.ShowError(ex.Message);
                }
                else
                {
                    LoggingService.Error(ex);
                }
            }
            catch (Exception ex)
            {
                MessageService.ShowException(ex);
            }
        }

        /// <summary>
        /// Sends the files with their per-extension types and an empty comment; returns the
        /// provider's boolean result, and exceptions propagate.
        /// </summary>
        private bool AddFilesInternal(string[] fileNames)
        {
            var typesArray = GetFileTypesArray(fileNames);
            return sccWrapper.AddFiles(fileNames, typesArray, string.Empty, MainHwnd);

        }

        private bool TryCheckoutInternal(string fileName)
        {
            return TryCheckoutInternal(new[] { fileName });
        }

        /// <summary>
        /// Turns any exception into false with nothing logged; the callers shown here ignore the
        /// result.
        /// </summary>
        private bool TryCheckoutInternal(string[] fileNames)
        {
            try
            {
                sccWrapper.Checkout(fileNames, string.Empty, MainHwnd);
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Reverts one file at a time with its watcher disabled around the call, so a failure on
        /// one file neither stops the others nor leaves its watcher off.
        /// </summary>
        private void TryUncheckoutInternal(string[] fileNames)
        {
            foreach (var fileName in fileNames)
            {
                SourceControlUtil.DisableFileWatcher(fileName);
                try
                {
                    sccWrapper.Uncheckout(new[] { fileName }, MainHwnd);
                }
                catch { }
                finally
                {
                    SourceControlUtil.EnableFileWatcher(fileName);
                }
            }
        }

        /// <summary>
        /// Works in two phases, adding new files and then checking in modified ones, and returns
        /// the paths from each phase the provider accepted. Added-phase errors
        /// SccErrorFileNotExist, SccErrorNonSpecific and SccErrorNotCheckedOut are tolerated so the
        /// modified phase still runs; any other code is rethrown.
        /// </summary>
        private string[] CheckinInternal(string[] fileNames, string comment)
        {
            var successfulSccChanged = new List<string>();
            var addedFiles = GetAddedFiles(fileNames);

            if (addedFiles.Length > 0)
            {
                try
                {
                    if (AddFilesInternal(addedFiles))
                    {
                        successfulSccChanged.AddRange(addedFiles);
                    }
                }
                catch (SCCProviderException letsHopeForTheBest)
                {
                    if (letsHopeForTheBest.ErrorCode == SccErrorNonSpecific)
                    {
                        // On SccErrorNonSpecific the added files are reverted one by one before
                        // the method continues to the check-in phase.
                        TryUncheckoutInternal(addedFiles);
                    }

                    if (letsHopeForTheBest.ErrorCode != SccErrorFileNotExist &&
                        letsHopeForTheBest.ErrorCode != SccErrorNonSpecific &&
                        letsHopeForTheBest.ErrorCode != SccErrorNotCheckedOut)
                    {
                        throw letsHopeForTheBest;
                    }
                }
            }

            // Computed after the add phase, so the modified list reflects any state the add
            // changed.
            var modifiedFiles = GetModifiedFiles(fileNames);
            if (modifiedFiles.Length > 0)
            {
                try
                {
                    if (sccWrapper.Checkin(modifiedFiles, comment, MainHwnd))
                    {
                        successfulSccChanged.AddRange(modifiedFiles);
                    }
                }
                catch (SCCProviderException ex)
                {
                    // A not-checked-out error gets one retry after checking out each file; if the
                    // retry throws, the original exception is rethrown, so Checkin still sees
                    // SccErrorNotCheckedOut.
                    if (ex.ErrorCode == SccErrorNotCheckedOut)
                    {
                        foreach (var file in modifiedFiles)
                        {
                            TryCheckoutInternal(file);
                        }

                        try
                        {
                            if (sccWrapper.Checkin(modifiedFiles, comment, MainHwnd))
                            {
                                successfulSccChanged.AddRange(modifiedFiles);
                            }
                        }
                        catch
                        {
                            throw ex;
                        }
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }

            return successfulSccChanged.ToArray();
        }

        /// <summary>
        /// Returns an empty list after Dispose; otherwise the list is filled inside
        /// WorkbenchSingleton.SafeThreadCall before it is returned. A batch query is tried first,
        /// and if anything in it throws, each file is queried on its own and failures are skipped.
        /// </summary>
        private IList<SCCFileStatus> GetFileInfos(string[] fileNames, bool forceModifiedCheck)
        {
            var fileInfos = new List<SCCFileStatus>();
            LoggingService.Trace("Calling SCCProvider.GetFileInfos");
            if (Disposed)
            {
                return fileInfos;
            }

            WorkbenchSingleton.SafeThreadCall(() =>
            {
                try
                {
                    foreach (var item in sccWrapper.SccQueryInfo(fileNames))
                    {
                        SCCFileStatus fileStatus = null;
                        SetFileState(item.Key, item.Value, ref fileStatus, forceModifiedCheck);
                        if (fileStatus != null)
                        {
                            fileInfos.Add(fileStatus);
                        }
                    }
                }
                catch
                {
                    // Entries added before the batch failed stay in fileInfos, so a file can
                    // appear twice; GetStatus stores them by file name, so the later entry wins.
                    foreach (var file in fileNames)
                    {
                        SCCFileStatus fileStatus = null;
                        try
                        {
                            var statusArray = sccWrapper.SccQueryInfo(new string[] { file });
                            SetFileState(file, statusArray[file], ref fileStatus, forceModifiedCheck);
                        }
                        catch { }
                        finally
                        {
                            if (fileStatus != null) { fileInfos.Add(fileStatus); };
                        }
                    }
                }
            });
            return fileInfos;
        }

        /// <summary>
        /// Builds fileStatus from the raw provider status and then adjusts it. Controlled,
        /// non-deleted files may be diffed to detect modification. Files with status zero or below,
        /// or with the deleted bit set, that map to Unknown or Added are settled against the
        /// solution.
        /// </summary>
        private void SetFileState(string fileName, SCCAPI.SccStatus status, ref SCCFileStatus fileStatus, bool forceModifiedCheck)
        {
            LoggingService.Trace("Calling SetFileState");
            if (Disposed)
            {
                return;
            }

            // The quick diff is used here because this runs for every status query, unlike the
            // user-facing FileDiff.
            const int diffFlags = SccDiffQuickTime;
            fileStatus = new SCCFileStatus(fileName, status);
            // A status of zero or below, or any value carrying SCC_STATUS_DELETED, goes to the
            // else branch below.
            if (((int)status) > 0 && (status & SCCAPI.SccStatus.SCC_STATUS_DELETED) != SCCAPI.SccStatus.SCC_STATUS_DELETED)
            {
                // The diff runs only when it is forced or the option is on, and never for
                // directories.
                if ((forceModifiedCheck || SCCOptions.EnableFileModifiedCheck) && !FileUtility.IsDirectory(fileName))
                {
                    try
                    {
                        int flags = sccWrapper.Diff(fileName, diffFlags, MainHwnd);

                        // Any other return value keeps the state given by the SCCFileStatus
                        // constructor.
                        if (flags == SccInfoFileDiffers)
                        {
                            fileStatus.SetFileState(SCCAPI.SccStatus.SCC_STATUS_CONTROLLED | SCCAPI.SccStatus.SCC_STATUS_MODIFIED);
                        }
                    }
                    catch (SCCProviderException ex)
                    {
                        // A not-controlled answer from Diff triggers a silent checkout attempt,
                        // and the file is reported as controlled and modified whether or not that
                        // checkout worked.
                        if (ex.ErrorCode == SccErrorFileNotControlled)
                        {
                            TryCheckoutInternal(fileName);
                            fileStatus.SetFileState(SCCAPI.SccStatus.SCC_STATUS_CONTROLLED | SCCAPI.SccStatus.SCC_STATUS_MODIFIED);
                        }
                        else if (ex.ErrorCode != SccErrorFileNotExist)
                        {
                            // SccErrorFileNotExist is silently ignored; other provider errors are
                            // logged, and non-provider exceptions are swallowed by the bare catch.
                            LoggingService.Error("Error occurred during Diff call: " + ex);
                        }
                    }
                    catch { }
                }
            }
            else if (fileStatus.FileState == StatusKind.Unknown || fileStatus.FileState == StatusKind.Added)
            {
                // Linked project items return early and keep the state from the constructor.
                var prjFile = ProjectService.FindFile(fileName);
                if (prjFile != null && prjFile.IsLink)
                {
                    return;
                }

                // A file that has a project loader or belongs to the open solution is reported as
                // Modified.
                if (ProjectService.HasProjectLoader(fileName) || ProjectService.OpenSolution.ContainsFile(fileName))
                {
                    /* Existing in the solution or project, so status must be modified whether it's deleted or added when it's required. */
                    fileStatus.SetFileState(StatusKind.Modified);
                }
                else
                {
                    // Files outside the solution are set back to Unknown, which also turns an
                    // Added state into Unknown.
                    fileStatus.SetFileState(StatusKind.Unknown);
                }
            }
        }

        #endregion
    }
}
