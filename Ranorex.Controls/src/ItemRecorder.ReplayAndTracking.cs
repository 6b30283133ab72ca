/*
 * Drives the recording and replay life cycle of the item-recorder control: loading a recording and
 * watching its file, generating code, starting recording (including resuming on remote or mobile
 * endpoints), switching tracking modes, and tearing down when recording or replay stops. The
 * recorder and replay fields are non-null only while that activity runs, and IsIdle is derived
 * from both. OnStartRecording creates the recorder and the tool window and subscribes handlers.
 * recorder_RecordingModeChanged switches between element tracking, image-based tracking,
 * validation and pause, using the shared tracker, overlay and imgRegionHighlighter.
 * recorder_RecordingStopped and replay_ReplayStopped undo the setup and set the fields back to
 * null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Ranorex.Common.Types;
using Ranorex.Controls.Dialogs;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.Models;
using Ranorex.Controls.Recorder.RecordingWindow.ViewModels;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remoting;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.LightInject;
using NLog;
using Ranorex.Libs.WinApi;
using Ranorex.Mvvm;
using Ranorex.Plugin.Mobile;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;
using Ranorex.Core.Utils.IO;
using Ranorex.Libs.Threading;

namespace Ranorex.Controls
{
    using DateTime = System.DateTime;
    public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
    {
        /// <summary>
        /// The isLoaded guard makes this run once per load, and only once a RepositoryEditor
        /// exists. The control becomes read-only when either the recording file or its repository
        /// file is read-only.
        /// </summary>
        [Trace(Category="XAML")]
        void OnRecordingLoaded()
        {
            if (!this.isLoaded && this.RepositoryEditor != null)
            {
                this.ResetUndoStack();
                IsReadOnly = FileSystem.IsFileReadOnly(this.recordTable.FileName) || FileSystem.IsFileReadOnly(this.recordTable.Repository.FileName);
                this.isLoaded = true;
                UpdateListFromRecordTable(true);

                if (RecordingLoaded != null)
                {
                    RecordingLoaded(this, EventArgs.Empty);
                }
                
                this.UpdateIArgumentsItems ();
                this.ResetValidation();
            }
        }

        /// <summary>
        /// Replaces any previous watcher with one that watches only this file name in its
        /// directory. EnableRaisingEvents is switched on last, after both handlers are attached.
        /// Nothing happens when UseFileWatching is off.
        /// </summary>
        private void SetupFileWatch (string fileName)
        {
            if (UseFileWatching)
            {
                this.recordTableFileWatcher.Dispose ();
                this.recordTableFileWatcher = new FileSystemWatcher
                {
                    EnableRaisingEvents = false,
                    Path = Path.GetDirectoryName (fileName),
                    Filter = Path.GetFileName (fileName)
                };
                this.recordTableFileWatcher.Changed += this.recordTableFileWatcher_Changed;
                this.recordTableFileWatcher.Renamed += this.recordTableFileWatcher_Changed;
                this.recordTableFileWatcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Both changes and renames ask the user; on Yes the recording is reloaded from e.FullPath,
        /// which for a rename is the new name.
        /// </summary>
        private void recordTableFileWatcher_Changed (object sender, FileSystemEventArgs e)
        {
            if (ShowAskReloadChangesBox () == DialogResult.Yes)
            {
                this.LoadRecordingFromFile (e.FullPath, true, true);
            }
        }
        [Trace(Category="XAML")]
        void ShowGenerateCodeDialog(CodeGenLanguage language)
        {
            if (!this.CurrentRecordTable.IsValid)
            {
                ShowCannotExportMessageBox();
                return;
            }

            try
            {
                var fileExt = RepositoryClassGenerator.GetLanguageFileExt(language);
                var fileNameSep = StringTools.GetFileNameSeparator(language);

                using (var saveDialog = new SaveFileDialog
                        {
                            Filter = StringTools.GetFriendlyName(language) + " Recording Source code file (*" + fileExt + ")|*" + fileExt,
                            FileName = RecordingName + fileExt,
                            DefaultExt = fileExt.Substring (1),
                            RestoreDirectory = true
                        })
                {
                    if (saveDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        var repFileName = saveDialog.FileName.Replace(fileExt, fileNameSep + "Repository" + fileExt);
                        var userCodeFileName = saveDialog.FileName.Replace(fileExt, fileNameSep + "UserCode" + fileExt);

                        var codeOutput = this.CurrentRecordTable.CreateCodeWithClass(language, false);
                        var userCodeOutput = this.CurrentRecordTable.CreateUserCodeWithClass (language);
                        var repCodeOutput = this.CurrentRepository.CreateCodeWithClass(language, false, false);

                        StringTools.WriteUtf8String(saveDialog.FileName, codeOutput);
                        if (userCodeOutput != string.Empty && userCodeFileName != string.Empty)
                        {
                            StringTools.WriteUtf8String(userCodeFileName, userCodeOutput);
                        }
                        StringTools.WriteUtf8String(repFileName, repCodeOutput);
                    }
                }
            }
            catch (Exception e)
            {
                ShowCodeGenErrorBox(e);
            }
        }

        [Trace(Category="XAML")]
        void SetCodeLanguage(CodeGenLanguage codeGenLanguage)
        {
            if (codeGenLanguage != Configuration.Current.Recorder.GeneratedCodeLanguage)
            {
                Configuration.Current.Recorder.GeneratedCodeLanguage = codeGenLanguage;
                Configuration.Current.TrySaveToUserSettings();
                this.UpdateCodeGenMenuItems();
            }
        }

        /// <summary>
        /// Clears both entries, then checks the one for the configured language and gives it
        /// Ctrl+G. This happens only when showNewOpenSave is set; any other language leaves both
        /// unchecked.
        /// </summary>
        private void UpdateCodeGenMenuItems()
        {
            this.genCSharpMenuItem.Checked = false;
            this.genVBMenuItem.Checked = false;
            this.genCSharpMenuItem.ShortcutKeys = Keys.None;
            this.genVBMenuItem.ShortcutKeys = Keys.None;

            ToolStripMenuItem checkedMenuItem = null;
            switch (Configuration.Current.Recorder.GeneratedCodeLanguage)
            {
                case CodeGenLanguage.CSharp:
                    checkedMenuItem = this.genCSharpMenuItem;
                    break;

                case CodeGenLanguage.VBNet:
                    checkedMenuItem = this.genVBMenuItem;
                    break;
            }
            if (checkedMenuItem != null && showNewOpenSave) {
                checkedMenuItem.Checked = true;
                checkedMenuItem.ShortcutKeys = Keys.Control | Keys.G;
            }
        }

        public event EventHandler RecordingStarted;
        public event EventHandler RecordingStopped;

        public event EventHandler ReplayStarted;
        public event EventHandler<ReplayStoppedEventArgs> ReplayStopped;


        public event EventHandler<ReplayRequestEventArgs> ReplayStartRequested;
        public event EventHandler<ReplayRunnerRequestArgs> ReplayRunnerRequested;

        public Ranorex.Core.Recorder.Recorder Recorder {
            get{
                return recorder;
            }
        }

        /// <summary>
        /// True only when neither recording nor replay is active.
        /// </summary>
        public bool IsIdle {
            get{
                return this.recorder == null && this.replay == null;
            }
        }

        public void PlayAll()
        {
            this.PlayAll (null);
        }

        

        /// <summary>
        /// Works as a toggle. When idle, it closes earlier report windows and replays every item
        /// without ignoring loops; otherwise it calls Stop. A missing table or an empty item list
        /// does nothing.
        /// </summary>
        public void PlayAll (ReportLevel? reportLevel)
        {
            if (this.CurrentRecordTable == null || this.CurrentRecordedItems.Count == 0)
            {
                return;
            }

            if (this.replay == null && this.recorder == null)
            {
                CloseReplayReportForms();
                SetupAndRunReplay(0, this.CurrentRecordedItems.Count, false, reportLevel);
            } else {
                this.Stop();
            }
        }

        /// <summary>
        /// stoppedByButton makes recorder_ItemRecorded ignore items that arrive after this point.
        /// The tool window's mouse handlers are removed before the recorder stops. The recorder and
        /// replay fields are not cleared here; the stopped handlers do that.
        /// </summary>
        public void Stop()
        {
            this.stoppedByButton = true;

            if (this.recorder != null)
            {
                this.toolWindow.MouseEnter -= toolWindow_MouseEnter;
                this.toolWindow.MouseLeave -= toolWindow_MouseLeave;
                this.recorder.Stop();
            }
            if (this.replay != null)
            {
                this.replay.Abort();
            }

            SapBridgeManager.Clear();
        }

        public void ShowCannotExportMessageBox()
        {
            MessageBox.Show(this, "The recording cannot be exported because it contains errors.", "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Only outside studio mode, this enables modeless keyboard interop so the WPF window
        /// receives keyboard input while a WinForms message loop is running.
        /// </summary>
        static void EnableInterop(System.Windows.Window w)
        {
            var ideProcess = Libs.Services.Locator.GetInstance<IIdeService>().IsStudioMode;
            if (!ideProcess)
            {
                ElementHost.EnableModelessKeyboardInterop(w);
            }
        }

        /// <summary>
        /// Up events of mouse and keyboard items are not shown in the list; every other item
        /// passes.
        /// </summary>
        private static bool IsItemOfInterest(ItemRecordedEventArgs e)
        {
            var item = e.Item;

            var mouse = item as MouseRecordItem;
            if (mouse != null && mouse.Action == MouseAction.Up)
            {
                return false;
            }

            var kbd = item as KeyboardRecordItem;
            if (kbd != null && kbd.Action == KeyAction.Up)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hooks the global key-up event and pumps messages until one key-up has been caught and
        /// marked handled, or until 500 ms pass. If no key is released within 500 ms, nothing is
        /// swallowed. The hook is always removed in finally.
        /// </summary>
        private static void TryFilterKeyUpEvent()
        {
            try {
                keyUpFiltered = false;
                Keyboard.KeyUp += Keyboard_KeyUp_Filter;
                var sw = SafeWatch.StartNew();
                while (sw.ElapsedMilliseconds < 500 && !keyUpFiltered) {
                    Application.DoEvents();
                    ThreadOps.TracedSleep (0);
                }
                sw.Stop();
            } finally
            {
                Keyboard.KeyUp -= Keyboard_KeyUp_Filter;
            }
        }

        private static void Keyboard_KeyUp_Filter(object sender, KeyEventArgs e)
        {
            e.Handled = true;
            keyUpFiltered = true;
        }
        
        
        /// <summary>
        /// Closes the report window only while it exists and is not disposed. Errors are logged
        /// rather than thrown, so PlayAll still starts the replay.
        /// </summary>
        [Trace]
        private void CloseReplayReportForms()
        {
            try
            {
                if (this.replayReportForm != null && !this.replayReportForm.IsDisposed)
                {
                    this.replayReportForm.Close();
                    this.replayReportForm = null;
                }
            } catch(Exception ex) {
                ItemRecorder.logger.Error(() => "unexpected error in CloseReplayReportForms(): " + ex);
            }
        }

        /// <summary>
        /// Marshals itself to the UI thread through TryInvoke. It works on a snapshot of replay;
        /// null means the stop was already handled. An ErrorMessage produces Error status,
        /// otherwise Success. ReplayStopped is raised with the runner as sender. In standalone
        /// mode, an existing log file opens a report window whose jump callback selects the
        /// referenced item, as SelectItemFromMetaInfo does. The finally block always detaches the
        /// handlers and clears replay.
        /// </summary>
        private void replay_ReplayStopped(object sender, ReplayStoppedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                TryInvoke((Delegate)new EventHandler<ReplayStoppedEventArgs>(replay_ReplayStopped), new[] { sender, e });
            }
            else
            {
                var localRep = this.replay;
                if (localRep == null)
                {
                    return;    
                }
                try
                {
                    if (localRep != null && localRep.ErrorMessage != null)
                    {
                        this.UpdateListFromRecordTable(false);
                        this.Refresh();
                        this.OnStatusTextChanged(localRep.ErrorMessage, RecorderStatus.Error);
                    }
                    else
                    {
                        this.Refresh();
                        this.OnStatusTextChanged("Replay completed successfully.", RecorderStatus.Success);
                    }
                    SetButtonState(false);
                    
                    this.UpdateListFromRecordTable(false);
                  
                    if (this.ReplayStopped != null)
                    {
                        this.ReplayStopped(localRep, e);
                    }

                    if (this.HostMode == HostMode.StandAlone)
                    {
                        // open report window
                        if (localRep.LogFileName != null && File.Exists(localRep.LogFileName))
                        {
                            this.replayReportForm = new ReplayReportForm(localRep.LogFileName, delegate(IDictionary<string, string> metaInfo) 
                                {
                                    if (metaInfo.ContainsKey("itemindex") && metaInfo["itemindex"] != "-1")
                                    {
                                        int itemToJumpTo = int.Parse(metaInfo["itemindex"]);

                                        this.lvItems.ClearSavedSelection(false);
                                        this.lvItems.AddToSavedSelection(itemToJumpTo);
                                        this.UpdateListFromRecordTable(false);
                                        this.UpdateSelectedRepositoryItems();
                                        this.lvItems.EnsureVisible(itemToJumpTo);
                                        this.UpdateEditControlLocations();
                                        Win32.BringToForeground(this.HostWindowProvider.Handle);
                                    }
                                }
                            );
                            this.replayReportForm.Show();
                        }
                    }
                }
                catch (Exception exc)
                {
                    ItemRecorder.logger.Warn(() => "EXCEPTION thrown in ItemRecorder.replay_ReplayStopped. REPORT TO TLB, PLEASE! " + exc);
                    SetButtonState(false);
                }
                finally 
                {
                    // cleanup
                    if (localRep != null)
                    {
                    	localRep.ReplayStarted -= this.replay_ReplayStarted;
                    	localRep.ReplayStopped -= this.replay_ReplayStopped;
                    	this.replay = null;
                    }
                }                
            }
        }

        /// <summary>
        /// Refuses to start when SapBridgeManager reports that elevated privileges are required. In
        /// the mobile case this method only refreshes the repository editor and opens the spy, and
        /// creates no local recorder. A local recorder is created only when none exists.
        /// </summary>
        [Trace(Category="XAML")]
        void OnStartRecording(int recordStartIndex, bool mobile)
        {
            if (SapBridgeManager.HasElevatedPrivilegesRequired())
            {
                MessageBox.Show(RestartWarning.ElevatedPrivilegesMessage, RestartWarning.ElevatedPrivilegesTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            SapBridgeManager.Initialize();
            Ranorex.Core.RxTelemetry.Client.Track(Ranorex.Core.RxTelemetry.Events.RecordTest(this.CurrentRecordTable.RecordingMode.ToString()));
            
            this.Cursor = Cursors.WaitCursor;

            var comm = new NewRecodingMobileUtils (this);
            
            //continue recording on last device(s)
            try {
                // When a recording with remote items or in mobile mode is resumed, existing
                // connectors are disposed and every endpoint in the table is reconnected, and the
                // last one is selected. If the table names no endpoint, the user picks one;
                // cancelling aborts the start.
                if ((recordTable.HasRemoteRecordItems || recordTable.RecordingMode == RecordTable.RecorderMode.Mobile) && recordingResumed)
                {
                    //we have to turn on the mobile plugin switch as well
                    mobile = true;

                    EndpointRecorderConnector.AllConnectors.Dispose ();

                    var endpointsToResumeOn = comm.GetDevicesFromRecordTable (recordTable);
                    if (endpointsToResumeOn.Any())
                    {
                        foreach (var endpoint in endpointsToResumeOn) {
                            comm.ConnectEndpointToRecording (endpoint);
                        }

                        comm.EnsureCorrectDeviceOrLocalhostSelected (endpointsToResumeOn.Last ());                        
                    }
                    else
                    {
                        var choosenEndpoint = comm.AskUserToSelectDeviceToResumeRecording ();
                        if (choosenEndpoint.HasValue)
                        {
                            comm.ConnectEndpointToRecording(choosenEndpoint.Value);
                            comm.EnsureCorrectDeviceOrLocalhostSelected(choosenEndpoint.Value);
                        }
                        else
                        {
                            // mobile device is mandatory for mobile element recording
                            return;
                        }
                    }
                }
            }
            catch (Exception e) {
                // The finally block resets the cursor as well, so it is restored on every exit
                // path, including the early return.
                this.Cursor = Cursors.Arrow;
                MessageBox.Show (this, Ranorex.Libs.ExceptionHelper.GetExceptionFullMessage (e), "Failed to resume recording", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                this.Cursor = Cursors.Arrow;
            }
            
            if (mobile)
            {
                this.UpdateRepositoryEditor();
                BaseServices.Ide.TryOpenSpy();
            }
            else if (this.recorder == null)
            {
                //at this point we know for sure that we do not need to activate the mobile plugin, since we
                //did not have to answer for a device
                this.recorder = new Ranorex.Core.Recorder.Recorder(this, this.CurrentRecordTable, Ranorex.Core.ElementEngine.Instance.RootElement);
                // Lets the recorder suspend and resume the tracker and refresh its highlight
                // around its own actions.
                this.recorder.SetTrackerCallbacks(tracker.Suspend, tracker.Resume, tracker.UpdateHighlighter);
                EndpointRecorderConnector.AllConnectors.SetRecorder(recorder, recordStartIndex);

                this.recorder.ItemRecorded += recorder_ItemRecorded;
                this.recorder.RecordingStopping += recorder_RecordingStopping;
                this.recorder.RecordingStopped += recorder_RecordingStopped;
                this.recorder.RecordingModeChanged += recorder_RecordingModeChanged;
                
                // The recorder calls back into this control for validation dialogs, element lookup
                // at a point, and helper screenshots; the element image from the screenshot is
                // discarded.
                this.recorder.ValidationHandler = this.ValidationRequestCallback;
                this.recorder.FromPointHandler = this.FromPointRequestCallback;
                this.recorder.HelperScreenshotHandler = (element, point, color) => this.CaptureHelperScreenshot(element, point, color, out _);

                this.recorder.AfterElementImageCaptured += recorder_AfterElementImageCaptured;
                this.recorder.BeforeElementImageCaptured += recorder_BeforeElementImageCaptured;
                this.recorder.MasterKeyChanged += recorder_MasterKeyChanged;
                
                this.recorder.EnterBusyState += recorder_EnterBusyState;
                this.recorder.LeaveBusyState += recorder_LeaveBusyState;
                this.recorder.TechLimitationEncountered += recorder_TechLimitationEncountered;
                // Reset before Start so that items recorded from now on are shown again after an
                // earlier Stop.
                this.stoppedByButton = false;
                this.recorder.Start(recordStartIndex);

                this.InitializeRecordingToolWindow();
                this.toolWindow.Show();

                this.recordTableModelDirty = false;
                this.HostWindowProvider.SizeChanged += HostWindowProvider_SizeChanged;
                // The host's root window, this control, the tool window and the tech-limit dialog
                // are filtered so clicks on the recorder's own UI are not recorded.
                this.recorder.AddFilteredWindows(new[] { Win32.GetAncestor(this.HostWindowProvider.Handle, Win32.GetAncestorFlag.Root), this.Handle, toolWindow.Handle, TechLimitDialog.WindowHandle });

                // Editing stays locked during recording; recorder_RecordingStopped lifts it again.
                IsReadOnly = true;
                this.SetButtonState(true);

                if (this.RecordingStarted != null)
                {
                    this.RecordingStarted(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The tool window's validation switch is wired to StartValidation and StopValidation. Its
        /// image switch sets CaptureImages and swaps the tracking mode, and its stop action calls
        /// Stop. The window sits at the bottom-right of the work area; for example, a 1920-wide
        /// area and a 300-wide window give left = 1620.
        /// </summary>
        void InitializeRecordingToolWindow()
        {
            toolWindow = new RecorderToolWindow(new RecorderToolViewModel(
                    new RecorderToolLogic(this.recorder,
                        new OptionSwitch(
                            () => this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Validation,
                            this.StartValidation,
                            this.StopValidation),
                        new OptionSwitch(
                            () => this.recorder.CaptureImages,
                            () => {
                                this.recorder.CaptureImages = true;
                                this.EnableImageBasedTracking();
                            },
                            () => {
                                this.recorder.CaptureImages = false;
                                this.DisableImageBasedTracking(true);
                            }),
                        () => this.Stop()),
                    new RecordItemViewModelFactory()
                ));

            var left = (int)System.Windows.SystemParameters.WorkArea.Width - toolWindow.Width;
            var top = (int)System.Windows.SystemParameters.WorkArea.Height - toolWindow.Height;
            toolWindow.Location = new System.Drawing.Point(left, top);
            toolWindow.MouseEnter += this.toolWindow_MouseEnter;
            toolWindow.MouseLeave += this.toolWindow_MouseLeave;

            // Wheel-driven parent changes stay off until recorder_MasterKeyChanged turns them on.
            tracker.EnableMouseWheelParentCounterChange = false;
            tracker.EnableHighlighterAutoUpdate = false;
            EnableInterop(toolWindow as System.Windows.Window);
        }

        /// <summary>
        /// When the pointer leaves the tool window and the recorder is not paused, tracking
        /// restarts in the mode that matches the recorder. Validation highlighting is applied last
        /// so it takes precedence.
        /// </summary>
        void toolWindow_MouseLeave(object sender, EventArgs e)
        {
            if (this.recorder != null && this.recorder.RecMode != Ranorex.Core.Recorder.Recorder.RecordingMode.Paused)
            {
                if (this.recorder.CaptureImages)
                {
                    this.EnableImageBasedTracking();
                }
                else
                {
                    this.DisableImageBasedTracking(true);
                }
                if (this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Validation)
                {
                    this.SetTrackerToValidationMode();
                }
            }
        }

        /// <summary>
        /// Stops tracking while the pointer is over the tool window, so the tool window itself is
        /// not highlighted.
        /// </summary>
        void toolWindow_MouseEnter(object sender, EventArgs e)
        {
            tracker.Stop();
        }      


        /// <summary>
        /// Applies a list update that was deferred while the host was hidden or minimized, once the
        /// window is no longer minimized.
        /// </summary>
        void HostWindowProvider_SizeChanged(double width, double height)
        {
            if (this.recordTableModelDirty && this.HostWindowProvider.WindowState != FormWindowState.Minimized)
            {
                this.UpdateWithRecordedItem(null);
            }
        }

        /// <summary>
        /// In normal mode without image capture, the overlay goes back from the busy icon to the
        /// icon for the current state.
        /// </summary>
        void recorder_LeaveBusyState(object sender, EventArgs e)
        {
            if (this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Normal && !this.recorder.CaptureImages)
            { 
                this.overlay.Image = GetOverlayImage();
                this.overlay.Refresh();
            }
        }

        void recorder_EnterBusyState(object sender, EventArgs e)
        {
            if (this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Normal && !this.recorder.CaptureImages)
            { 
                this.overlay.Image = Images.Recorder_OverlayBusy16;
                this.overlay.Refresh();
            }
        }

        /// <summary>
        /// The mouse wheel changes the parent counter only while the master key is held.
        /// </summary>
        void recorder_MasterKeyChanged(object sender, EventArgs e)
        {
            this.tracker.EnableMouseWheelParentCounterChange = this.recorder.MasterKeyHot;
        }

        /// <summary>
        /// Paired with recorder_AfterElementImageCaptured. The overlay, highlighters and mouse
        /// handler are removed, and DoEvents lets the windows repaint before the capture.
        /// </summary>
        void recorder_BeforeElementImageCaptured(object sender, EventArgs e)
        {
            if (recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Normal && recorder.CaptureImages)
            {
                // hide highlighters while capturing image (will be recreated after capturing image)
                Mouse.Move -= ImageBased_Mouse_Move;
                tracker.HideHighlighter();
                imgRegionHighlighter.Hide();
                overlay.HideOverlay();
                Application.DoEvents();
            }
        }

        void recorder_AfterElementImageCaptured(object sender, EventArgs e)
        {
            if (recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Normal && recorder.CaptureImages)
            {
                Application.DoEvents();
                tracker.ShowHighlighter();
                imgRegionHighlighter.Show(0);
                overlay.ShowOverlay();
                Mouse.Move += ImageBased_Mouse_Move;
            }
        }

        /// <summary>
        /// Re-posts itself to the UI thread through TryBeginInvoke, then shows the dialog with no
        /// owner handle.
        /// </summary>
        void recorder_TechLimitationEncountered(object sender, TechnologyLimitation lim)
        {
            if (this.InvokeRequired) {
                TryBeginInvoke((Delegate)new EventHandler<TechnologyLimitation>(recorder_TechLimitationEncountered), new[] { sender, lim }); 
                return;
            }
            TechLimitDialog.Show(lim, IntPtr.Zero);
        }

        /// <summary>
        /// With reenableElementTracking set, element tracking restarts right after the stop;
        /// recorder_RecordingModeChanged passes false when pausing so tracking stays off.
        /// </summary>
        private void DisableImageBasedTracking(bool reenableElementTracking)
        {
            if (this.recorder != null)
            {
                this.recorder.CaptureImages = false;
            }
            this.tracker.Stop();
            this.tracker.ParentElementCounter = 0;
            this.imgRegionHighlighter.Hide();
            Mouse.Move -= ImageBased_Mouse_Move;

            if (reenableElementTracking)
            {
                EnableElementTracking();
            }
            logger.Debug("EnableImageBasedTracking = false");
        }


        /// <summary>
        /// Simulated moves are ignored. Updates are throttled to one per 100 ms through
        /// lastMouseMoveUpdate, which UpdateImageClickRegion sets only after handling a tracked
        /// element. The throttle check comes before marshaling, so dropped events never reach
        /// TryInvoke.
        /// </summary>
        void ImageBased_Mouse_Move(object sender, MouseEventArgs e)
        {
            if (e.Simulated)
            {
                ItemRecorder.logger.Debug(() => "### sim move ignored");
                return;
            }

            if (DateTime.Now - lastMouseMoveUpdate < new TimeSpan(0, 0, 0, 0, 100))
            {
                return;
            }
            

            if (this.InvokeRequired)
            {
                TryInvoke((Delegate)new MouseEventHandler(ImageBased_Mouse_Move), new object[] { sender, e });
                return;
            }
            var mouseLocation = e.Location;


            UpdateImageClickRegion(mouseLocation);

        }

        /// <summary>
        /// Captures a 64×64 square around Mouse.Position, clipped to the tracked element. For
        /// example, cursor (500,300) gives (468,268,64,64); an element at (480,250,200,100) clips
        /// this to (480,268,52,64). The 8×8 probe is centered on mouseLocation in capture
        /// coordinates: (500−480−4, 300−268−4) = (16,28).
        /// </summary>
        private void UpdateImageClickRegion(System.Drawing.Point mouseLocation)
        {
            var currentElement = tracker.CurrentElement;
            try
            {
                if (currentElement != null)
                {
                    if (tracker.IsPointInIgnoredForm(mouseLocation))
                    {
                        return;
                    }
                    
                    // Hidden first, with pending paints processed, so the highlighter itself is
                    // not in the screenshot.
                    imgRegionHighlighter.Hide();
                    Application.DoEvents();
                    var loc = Mouse.Position;
                    var regionSize = 32;
                    var captureRect = new Rectangle(
                        loc.X - regionSize, loc.Y - regionSize,
                        regionSize * 2, regionSize * 2);
                    captureRect.Intersect(currentElement.ScreenRectangle);

                    if (captureRect.Width > 0 && captureRect.Height > 0)
                    {
                        var screenshot = Imaging.CaptureDesktopImage(captureRect);

                        var mouseScreenRect = new Rectangle(
                            mouseLocation.X - captureRect.X - 4,
                            mouseLocation.Y - captureRect.Y - 4,
                            8, 8);
                        Rectangle detectedRect;
                        Imaging.Processing.DetectClickRegion(screenshot, mouseScreenRect, out detectedRect);

                        // If no region is detected, the 8×8 probe is highlighted instead.
                        if (detectedRect.IsEmpty)
                        {
                            detectedRect = mouseScreenRect;
                        }

                        imgRegionHighlighter.SetBorderColor(Color.FromArgb(255, 66, 175, 111));
                        imgRegionHighlighter.ThinBorder = true;
                        // The detected rectangle is in capture coordinates, so it is offset back
                        // to screen coordinates.
                        detectedRect.Offset(captureRect.Location);
                        imgRegionHighlighter.UpdateFromRectangle(detectedRect);
                        imgRegionHighlighter.Show(0);
                    }

                    lastMouseMoveUpdate = DateTime.Now;
                }
            }
            catch (ThreadAbortException) {
            }
            catch (Exception e)
            {
                logger.Warn(() => this.GetType().Name + ".UpdateImageClickRegion failed: " + e);
            }
        }

        private void EnableImageBasedTracking()
        {
            if (this.recorder != null)
            {
                this.recorder.CaptureImages = true;
            }

            tracker.HighlighterColor = Color.FromArgb(66, 160, 110);
            tracker.HighlighterThinBorder = false;
            tracker.StopAfterClick = false;
            tracker.ParentElementCounter = 0;


            this.StartTracker();

            // Removing before adding keeps the handler subscribed at most once, even after
            // repeated calls.
            Mouse.Move -= ImageBased_Mouse_Move;
            Mouse.Move += ImageBased_Mouse_Move;

            logger.Debug("EnableImageBasedTracking = true");
        }

        void tracker_CurrentElementChanged(object sender, EventArgs e)
        {
            if (this.recorder != null && this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Normal)
            {
                if (this.recorder.CaptureImages)
                {
                    UpdateImageClickRegion(Mouse.Position);
                }

                this.overlay.Image = GetOverlayImage();
            }
        }

        /// <summary>
        /// Ignores root and location and returns the tracker's current element with its default
        /// path. It succeeds only in Normal or Validation mode; otherwise both outputs are null and
        /// the result is false.
        /// </summary>
        private bool FromPointRequestCallback(Element root, Point location, out Element result, out RxPath resultPath)
        {
            if (this.tracker.CurrentElement != null)
            {
                if (this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Normal ||
                    this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Validation)
                {
                    result = this.tracker.CurrentElement;
                    resultPath = result.GetPath (PathBuildMode.Default);
                    return true;
                }
            }

            result = null;
            resultPath = null;
            return false;
        }

        /// <summary>
        /// The tracker is stopped in every mode except Validation. Normal mode restarts image-based
        /// or element tracking according to CaptureImages and re-subscribes the element-changed
        /// handler with remove-then-add. Paused mode unsubscribes that handler and leaves tracking
        /// off. Overlay calls go through TryInvoke.
        /// </summary>
        void recorder_RecordingModeChanged(object sender, EventArgs e)
        {
            if (this.recorder.RecMode != Ranorex.Core.Recorder.Recorder.RecordingMode.Validation)
            {
                this.tracker.Stop();
            }
            if (this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Normal)
            {

                //want to switch back to element tracking?
                if (this.recorder.CaptureImages)
                {
                    EnableImageBasedTracking();
                }
                else
                {
                    EnableElementTracking();
                }
                this.tracker.CurrentElementChanged -= tracker_CurrentElementChanged;
                this.tracker.CurrentElementChanged += tracker_CurrentElementChanged;

                this.overlay.Image = GetOverlayImage();
                this.TryInvoke(overlay.ShowOverlay);
            }
            else if (this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Validation)
            {
                this.TryInvoke(overlay.HideOverlay);
            }
            else if (this.recorder.RecMode == Ranorex.Core.Recorder.Recorder.RecordingMode.Paused)
            {
                tracker.CurrentElementChanged -= tracker_CurrentElementChanged;
                this.overlay.Image = GetOverlayImage();
                DisableImageBasedTracking(false);
                this.TryInvoke(overlay.ShowOverlay);
            }
        }
        
        /// <summary>
        /// In Normal mode, an element with Role.Host shows the prohibited icon and anything else
        /// shows the record icon. Paused shows the pause icon. Validation and any other mode keep
        /// the current image.
        /// </summary>
        private Image GetOverlayImage()
        {
            switch (this.recorder.RecMode) {
                case Ranorex.Core.Recorder.Recorder.RecordingMode.Normal:
                    return tracker.CurrentElement?.Role == Role.Host ? Images.Recorder_StatusProhibited16 : Images.Recorder_StatusRecord16;
                case Ranorex.Core.Recorder.Recorder.RecordingMode.Paused:  return Images.Recorder_OverlayPause16;
                case Ranorex.Core.Recorder.Recorder.RecordingMode.Validation:
                default: return this.overlay.Image;
            }

        }

        /// <summary>
        /// Runs only when highlighting is enabled in the configuration; otherwise the tracker stays
        /// stopped.
        /// </summary>
        private void EnableElementTracking()
        {
            if (Configuration.Current.Recorder.EnableHighlight)
            {
                this.tracker.HighlighterColor = Color.FromArgb(204, 18, 62);
                this.tracker.HighlighterThinBorder = true;
                this.tracker.StopAfterClick = false;
                this.tracker.ParentElementCounter = 0;


                this.StartTracker();
            }
        }
        

        /// <summary>
        /// Marshals itself to the UI thread through TryInvoke. An open validation dialog is
        /// cancelled first. DesktopRecordingDisabled is reset while the recorder reference still
        /// exists, then the connectors are cleared and the field is set to null. Handlers and image
        /// tracking are detached, read-only mode is lifted, RecordingStopped is raised, and the
        /// list editors and selection are cleared.
        /// </summary>
        void recorder_RecordingStopped(object sender, RecordingStoppedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                TryInvoke((Delegate)new EventHandler<RecordingStoppedEventArgs>(recorder_RecordingStopped), new[] { sender, e });
            }
            else
            {
                if (this.validationForm != null)
                {
                    this.validationForm.DialogResult = DialogResult.Cancel;
                    this.validationForm.Close();
                }

                CloseToolWindow();
                this.overlay.HideOverlay();
                
                SetButtonState(false);

                this.OnStatusTextChanged("Recording finished.", RecorderStatus.Normal);
                recorder.DesktopRecordingDisabled = false;
                EndpointRecorderConnector.AllConnectors.Clear ();
                this.recorder = null;

                this.HostWindowProvider.SizeChanged -= HostWindowProvider_SizeChanged;

                this.UpdateRepositoryEditor();
                this.tracker.CurrentElementChanged -= tracker_CurrentElementChanged;
                this.DisableImageBasedTracking(false);
                
                if (IsReadOnly)
                {
                    this.IsReadOnly = false;
                }
                 
                if (RecordingStopped != null)
                {
                    RecordingStopped(this, EventArgs.Empty);
                }

                HideListViewItemEditors(false);
                lvItems.SelectedItems.Clear();
            }
        }
    }
}
