/*
 * Hosts the main recorder window: it links a recording control to a repository editor, mirrors
 * their state in the title bar and status strip, and reacts to recording and replay events by
 * minimizing, restoring or closing the window. Command-line switches are read on Load and can open
 * a recording, start playback and turn on quiet mode, which skips save prompts and closes the
 * window once replay stops. Generated code for the recording or the repository is written to a
 * temp file and opened through the shell, with the clipboard as a fallback. A repository entry can
 * be edited in a spy window that is created once and reused; closing it by the user hides it, and
 * the editor stays read-only while it is open.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Controls;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.IO;
using Ranorex.Core.Data;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.Remote;
using Ranorex.Controls.Repository;
using Ranorex.Controls.Utils.FromStateUtil;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Libs.Domain;

namespace Ranorex.Tools
{
    using Form = System.Windows.Forms.Form;

    ///<summary>
    ///The rxrecorder application
    ///</summary>
    public partial class RecorderForm : Form
    {
        private readonly string fileNameViewCode;
        private readonly string fileNameViewCodeRepo;
        /// <summary>
        /// Set only by the quiet switch in ProcessCommandLineArgs. When true, the end of a replay
        /// closes the form and closing skips the unsaved-changes dialog.
        /// </summary>
        private bool quietMode;

        public RecorderForm()
        {
            ControlsUtil.EnableResourceCaching();
            RanorexEnvironment.IsRanorexApplication = true;
            TheUnhandlerBox.EnableUnhandler();
            // Must run before everything below, because every later line uses the controls it
            // creates.
            InitializeComponent();
            CreateControl();
            ControlsUtil.SetFormBoundsStateFromUserSettings(this, Configuration.Current.Recorder.FormBounds, Configuration.Current.Recorder.FormState);

            PluginManager.Instance.LoadDefaultPlugins();

            //We have only out of process mode in the Recorder, but call the setter to ensure selection of control box buttons is performed in ItemRecorder.
            itemRecorder.HostWindowProvider = new HostWindowWinForms(this);
            itemRecorder.HostMode = HostMode.StandAlone;

            //Assign RepositoryEditor to ItemRecorder
            itemRecorder.RepositoryEditor = repositoryEditor;
            itemRecorder.CurrentRecordTable.CaptureChangeState();
            
            itemRecorder.StatusTextChanged += itemRecorder_StatusTextChanged;
            itemRecorder.RecordingStarted += itemRecorder_RecordingStarted;
            itemRecorder.RecordingStopped += itemRecorder_RecordingStopped;
            itemRecorder.ReplayStopped += itemRecorder_ReplayStopped;
            // Renames and content changes share one title refresh; RepositoryChanged is routed to
            // it further down, so the title follows either source.
            itemRecorder.RecordingNameChanged += RecordingOrRepositoryChanged;
            itemRecorder.RecordingChanged += RecordingOrRepositoryChanged;

            //Subscribe "ViewCode" event handler
            itemRecorder.ViewCode += itemRecorder_ViewCode_Click;
            // Both view-code paths end in OpenFileViewCode and differ only in where the code comes
            // from and which configured language is used.
            itemRecorder.RepositoryEditor.ViewCodeButton.Click += Repository_ViewCode_Click;
            
            // Static hook, so the user-code method names offered anywhere come from this form's
            // current recording.
            UserCodeRecordItem.QueryMethodNameStandardValues = UserCodeRecordItem_QueryMethodNameStandardValues;

            statusStrip.Text = "Ready.";
            itemRecorder.RepositoryEditor.ShowInternExternButton = true;
            itemRecorder.RepositoryEditor.RepositoryChanged += RecordingOrRepositoryChanged;
            itemRecorder.RepositoryEditor.RequestEditInSpy += RepositoryEditor_RequestEditInSpy;
            itemRecorder.RepositoryEditor.InstantTrackingEnabled = true;
            // Called once directly so the title is right before any change event fires.
            RecordingOrRepositoryChanged(this, EventArgs.Empty);
            // Both static hooks hand out this form's recorder so other code can reach the active
            // instance.
            RepositoryViewModel.OnCurrentRecorderRequestHandler = OnCurrentRecorderRequestHandler;
            ItemRecorder.GetActiveInstance += ItemRecorder_GetActiveInstance;

            // Runs after HostMode is set to StandAlone above, so the plugin panel is filled
            // instead of collapsed.
            InitPluginControls();

            ConfigFormStateStore.Register(this);

            WinFormsThemeManager.Apply(statusStrip);
            WinFormsThemeManager.Apply(splitter);
        }

        /// <summary>
        /// When desktop recording is disabled, RecordingStarted leaves the window as it is instead
        /// of minimizing it.
        /// </summary>
        private bool IsRemoteRecording { get { return itemRecorder.Recorder.DesktopRecordingDisabled; } }

        public ItemRecorder OnCurrentRecorderRequestHandler()
        {
            return itemRecorder;
        }

        /// <summary>
        /// F1 opens help but still falls through to base, so it is not marked handled here. F5
        /// starts playback and is consumed only while the recorder is idle; otherwise it goes to
        /// base like any other key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                Core.Utils.Help.HelpService.ShowOnlineHelp(Core.Utils.Help.HelpKeywords.RanorexRecorder);
            }
            else if (keyData == Keys.F5 && itemRecorder.IsIdle)
            {
                itemRecorder.PlayAll();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        static void ShowCodeGenErrorBox(Exception ex)
        {
            MessageBox.Show("Failed to view the generated code.\r\n" + ExceptionHelper.GetExceptionFullMessage(ex),
            "Code Generation Failed",
            MessageBoxButtons.OK,
            MessageBoxIcon.Error);
        }

        /// <summary>
        /// Only the first dropped file is used and further files are ignored. A null entry becomes
        /// an empty string and the path is lowercased; an empty or missing list gives null.
        /// </summary>
        static string GetFileNameFromDragEventArgs(DragEventArgs e)
        {
            var fns = e.Data.GetData("FileNameW") as string[];
            if (fns == null || fns.Length == 0) return null;

            return (fns[0] ?? string.Empty).ToLowerInvariant();
        }

        #region RepositoryEditor

        //A private, event based modal dialog for editing repository entries
        private delegate void ShowSpyFormModalDelegate(RepositoryEntry entry, IDataProvider dataProvider);
        /// <summary>
        /// Created on the first edit request and then kept; a user close only hides it, so the same
        /// instance and its handlers are reused.
        /// </summary>
        private SpyForm spyForm;

        private void RepositoryEditor_RequestEditInSpy(RepositoryEntry entry, IDataProvider dataProvider)
        {
            if (spyForm == null)
            {
                spyForm = new SpyForm { StudioMode = true };
                spyForm.InitSpyForm();
                // Pumps messages until the spy form reports it is loaded, so EditRepositoryEntry
                // is never called on a half-initialized form.
                while (!spyForm.IsLoaded)
                {
                    Application.DoEvents();
                }
                // Handlers are attached inside the null check, so reuse never subscribes them
                // twice.
                spyForm.FormClosing += spyForm_FormClosing;
                spyForm.ApplyPathRequested += spyForm_ApplyPathRequested;
            }

            // Tracking is off while the entry is handed over and the window shown, then back on.
            // The editor stays read-only until spyForm_FormClosing clears the flag.
            repositoryEditor.InstantTrackingEnabled = false;
            spyForm.EditRepositoryEntry(entry, dataProvider);
            repositoryEditor.IsReadOnly = true;

            spyForm.Show(this);
            repositoryEditor.InstantTrackingEnabled = true;
        }

        private void spyForm_ApplyPathRequested(object sender, EventArgs e)
        {
            spyForm.ApplyPathToEntry();
            // Close raises FormClosing, where the window is hidden and the editor refreshed
            // instead of being closed.
            spyForm.Close();
        }

        private void spyForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cleared on every close attempt, including ones that end up really closing the spy
            // form.
            repositoryEditor.IsReadOnly = false;

            // Only a user close that is not already cancelled is turned into a hide. Other
            // reasons, such as application shutdown, let the spy form close for real.
            if (e.Cancel || e.CloseReason != CloseReason.UserClosing) 
                return;

            spyForm.LeaveRepositoryEditMode();
            spyForm.Hide();

            // Detaching the owner keeps the hidden window from being tied to this form until the
            // next Show(this).
            spyForm.Owner = null;
            e.Cancel = true;

            repositoryEditor.UpdateContent();
            this.BringToFront();
        }

        #endregion RepositoryEditor

        private ItemRecorder ItemRecorder_GetActiveInstance()
        {
            return itemRecorder;
        }

        /// <summary>
        /// Collects the MethodInfo of each user-code item in the current recording, without repeats
        /// as judged by Contains. For example, three user-code items where two share one method
        /// give two entries. A missing record table gives an empty list.
        /// </summary>
        private List<UserCodeMethodInfo> UserCodeRecordItem_QueryMethodNameStandardValues(string recordTableFileName, bool filterOnMostRecent)
        {
            var result = new List<UserCodeMethodInfo>();
            if (itemRecorder.CurrentRecordTable == null)
                return result;

            foreach (var item in itemRecorder.CurrentRecordedItems)
            {
                var userCodeRecordItem = item as UserCodeRecordItem;
                if (userCodeRecordItem == null)
                    continue;

                var methodInfo = userCodeRecordItem.MethodInfo;
                if (methodInfo != null && !result.Contains(methodInfo))
                    result.Add(methodInfo);
            }

            return result;
        }

        private void itemRecorder_ViewCode_Click(object sender, EventArgs e)
        {
            // An invalid recording only shows the export message. Generation errors below are
            // caught and reported rather than propagated.
            if (!itemRecorder.CurrentRecordTable.IsValid)
            {
                itemRecorder.ShowCannotExportMessageBox();
                return;
            }

            try
            {
                var lang = Configuration.Current.Recorder.GeneratedCodeLanguage;
                var code = itemRecorder.CurrentRecordTable.CreateCodeWithClass(lang, false, "");

                OpenFileViewCode(fileNameViewCode, code, lang);
            }
            catch (Exception exc)
            {
                ShowCodeGenErrorBox(exc);
            }
        }

        private void Repository_ViewCode_Click(object sender, EventArgs e)
        {
            try
            {
                var lang = Configuration.Current.Repository.GeneratedCodeLanguage;
                var code = itemRecorder.CurrentRepository.CreateCodeWithClass(lang, false, false, "");

                OpenFileViewCode(fileNameViewCodeRepo, code, lang);
            }
            catch (Exception exc)
            {
                ShowCodeGenErrorBox(exc);
            }
        }

        /// <summary>
        /// Any named earlier file is deleted first. The code is then written to a new temp name
        /// with the language's extension appended, so the shell picks the program registered for
        /// that extension.
        /// </summary>
        private void OpenFileViewCode(string fileName, string code, CodeGenLanguage language)
        {
            //clean existing temp files, that were not deleted before
            if (fileName != null)
            {
                File.Delete(fileName);
            }

            string ext = RepositoryClassGenerator.GetLanguageFileExt(language);
            // GetTempFileName itself creates an empty .tmp file; the file with the appended
            // extension is a separate file next to it.
            fileName = Path.GetTempFileName() + ext;
                // ie. 'C:\DOCUME~1\USER\LOCALS~1\Temp\tmp90CF.tmp.cs'

            StringTools.WriteUtf8String(fileName, code);

            try
            {
                // uses default external tool for .cs files
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(fileName)
                    {
                        UseShellExecute = true
                    };
                // If no program is associated or the start fails, the catch copies the path to the
                // clipboard and shows it in a message box.
                System.Diagnostics.Process.Start(psi);
            }
            catch (Exception)
            {
                // in case default external tool does not work out, put it to the clipboard..
                ClipboardUtil.TryClipboardSetText(fileName);

                MessageBox.Show(this,
                    "Code was generated to the following temporary file (URL was copied to clipboard):\r\n" + fileName,
                    "Code Generation", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void itemRecorder_ReplayStopped(object sender, ReplayStoppedEventArgs e)
        {
            // In quiet mode the form closes after replay; FormClosing then skips the save dialog
            // and sets the exit code from the recorder status.
            if (quietMode)
            {
                Close();
            }
            else
            {
                Show();
                Activate();
                Win32.BringToForeground(Handle);
            }
        }

        /// <summary>
        /// The full status text is also stored in ToolTipText, so clicking toggles between it and
        /// its first line. For example, "Failed\r\nDetails" shows "Failed" on the first click and
        /// the full text again on the next. Text without a line break does not visibly change.
        /// </summary>
        private void toolStripStatusLabel_Click(object sender, EventArgs e)
        {
            if (toolStripStatusLabel.Text != toolStripStatusLabel.ToolTipText)
                toolStripStatusLabel.Text = toolStripStatusLabel.ToolTipText;
            else
                toolStripStatusLabel.Text = toolStripStatusLabel.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None)[0];
        }

        /// <summary>
        /// The title is the application name with an optional architecture suffix, then " - ", the
        /// recording name and "*" when there are unsaved changes. The recording part is added only
        /// once the record table has a file name.
        /// </summary>
        private void RecordingOrRepositoryChanged(object sender, EventArgs e)
        {
            string title = GetRecorderName();
            if (!string.IsNullOrEmpty(itemRecorder.CurrentRecordTable.FileName))
            {
                var isDirty = itemRecorder.IsDirty ? "*" : "";
                title += string.Concat(" - ", itemRecorder.RecordingName, isDirty);
            }

            Text = title;
        }

        private string GetRecorderName()
        {
            string name = "Ranorex Recorder";

            // The architecture in parentheses is shown only on a 64-bit OS.
            if (HostMachineInformation.Is64BitOS())
                name = string.Concat(name, " - (" , HostMachineInformation.GetProcessArchitecture() , ")");

            return name;
        }

        /// <summary>
        /// Undoes the minimize done when recording started and brings the form to the front.
        /// </summary>
        private void itemRecorder_RecordingStopped(object sender, EventArgs e)
        {
            Show();
            Activate();
            Win32.BringToForeground(Handle);
        }

        private void itemRecorder_RecordingStarted(object sender, EventArgs e)
        {
            // Only local recording minimizes the window.
            if (!IsRemoteRecording)
            {
                WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// May be raised off the UI thread. Invoke reruns this handler on the UI thread, and
        /// WinForms supplies the arguments for an EventHandler. A status other than the three
        /// listed leaves the icon unchanged.
        /// </summary>
        private void itemRecorder_StatusTextChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler(itemRecorder_StatusTextChanged));
                return;
            }
            toolStripStatusLabel.Text = itemRecorder.CurrentStatusText;
            toolStripStatusLabel.ToolTipText = itemRecorder.CurrentStatusText;

            if (itemRecorder.CurrentStatus == ItemRecorder.RecorderStatus.Normal)
                toolStripStatusImage.Image = Ranorex.Tools.Properties.Resources.Icons_Recorder_Status_init;
            else if (itemRecorder.CurrentStatus == ItemRecorder.RecorderStatus.Success)
                toolStripStatusImage.Image = Ranorex.Tools.Properties.Resources.Icons_Recorder_Status_OK;
            else if (itemRecorder.CurrentStatus == ItemRecorder.RecorderStatus.Error)
                toolStripStatusImage.Image = Ranorex.Tools.Properties.Resources.Icons_Recorder_Status_Error;
        }

        private void RecorderForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled when not in quiet mode and the save dialog returns false,
            // unless Task Manager is closing the process.
            if (!quietMode && !itemRecorder.CheckDirtyAndShowSaveDialog() && e.CloseReason != CloseReason.TaskManagerClosing)
            {
                e.Cancel = true;
                return;
            }
            
            // The process exits with 0 unless the last recorder status is Error, in which case it
            // exits with -1.
            if (itemRecorder.CurrentStatus != ItemRecorder.RecorderStatus.Error)
                Environment.ExitCode = 0;
            else
                Environment.ExitCode = -1;

            var windowState = WindowState;
            // RestoreBounds stores the normal-size rectangle when the window is minimized or
            // maximized, so a maximized window reopens maximized over sensible normal bounds.
            Configuration.Current.Recorder.FormBounds = windowState == FormWindowState.Normal 
                                                      ? Bounds
                                                      : RestoreBounds;
            Configuration.Current.Recorder.FormState = windowState;
            Configuration.Current.TrySaveToUserSettings();

            FileSystem.TryDeleteFile(fileNameViewCode);
        }

        private void RecorderForm_Load(object sender, EventArgs e)
        {
            //Process command line arguments
            ProcessCommandLineArgs();
        }

        /// <summary>
        /// Each argument has protocol prefixes and leading '-' or '/' removed, then is compared
        /// exactly against the switch names. Any argument ending in the recording extension becomes
        /// the path, so the last one wins. Help shows a box and parsing goes on.
        /// </summary>
        private void ProcessCommandLineArgs()
        {
            string[] args = Environment.GetCommandLineArgs();
            string recordFilePath = null;
            bool playMode = false;
            for (int i = 0; i < args.Length; i++)
            {
                var lowerArg = StringTools2.RemoveProtocols(args[i], FileExtensions.RecordingExtension).TrimStart('-', '/');

                if (lowerArg.EndsWith("." + FileExtensions.RecordingExtension, StringComparison.OrdinalIgnoreCase))
                {
                    recordFilePath = args[i];
                }
                switch (lowerArg)
                {
                    case "rxrecpath":
                    case "rp":
                        // Takes the next argument only if it exists and ends in the recording
                        // extension; otherwise the switch is ignored.
                        if (args.Length - 1 > i)
                            if (StringTools2.RemoveProtocols(args[i + 1], FileExtensions.RecordingExtension).EndsWith("." + FileExtensions.RecordingExtension, StringComparison.OrdinalIgnoreCase))
                                recordFilePath = args[i + 1];
                        break;

                    case "play":
                    case "p":
                        playMode = true;
                        break;

                    case "quiet":
                    case "q":
                        quietMode = true;
                        break;

                    case "help":
                    case "?":
                        System.Windows.Forms.MessageBox.Show(
                            "Ranorex.Recorder.exe /Option <Required Parameter>\n\n" +
                            "Options:\n" +
                            "\t/rxrecpath|rp <\"Path to the rxrec file.\">\n\n" +
                            "\t\tOpens the recording provided by the path parameter.\n\n" +
                            "\t/play|p\n\n" +
                            "\t\tPlays the recording immediately.\n\n" +
                            "\t/quiet|q\n\n" +
                            "\t\tQuiet mode, no user interaction.\n\n" +
                            "\t/help|?\n\n" +
                            "\t\tHelp information.\n\n"
                            , "Ranorex.Recorder Command Line Help", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                }
            }

            try
            {
                if (recordFilePath != null)
                {
                    // The third argument is false in quiet mode, so loading runs without user
                    // interaction there.
                    itemRecorder.LoadRecordingFromFile(recordFilePath, true, !quietMode);
                }
                // The window is hidden from the taskbar and minimized only when quiet, play and a
                // path are all given. Any other combination keeps a normal taskbar entry.
                if (quietMode && playMode && recordFilePath != null)
                {
                    ShowInTaskbar = false;
                    WindowState = FormWindowState.Minimized;
                }
                else
                {
                    ShowInTaskbar = true;
                }

                // Play without a path does nothing.
                if (playMode && recordFilePath != null)
                {
                    itemRecorder.PlayAll();
                }
            }
            catch (Exception)
            {
                // Any failure while loading or starting playback ends the process at once with -1.
                Environment.Exit(-1);
            }
        }

        private void RecorderForm_DragDrop(object sender, DragEventArgs e)
        {
            var fileName = GetFileNameFromDragEventArgs(e);
            // Only an existing file with the recording extension is loaded. The current recording
            // is replaced only if the user saved or discarded pending changes.
            if (fileName != null && File.Exists(fileName)
                && fileName.EndsWith("." + FileExtensions.RecordingExtension, StringComparison.OrdinalIgnoreCase))
            {
                if (itemRecorder.CheckDirtyAndShowSaveDialog())
                {
                    itemRecorder.LoadRecordingFromFile(fileName, true, true);
                }
            }
        }

        private void RecorderForm_DragEnter(object sender, DragEventArgs e)
        {
            var fileName = GetFileNameFromDragEventArgs(e);
            // DragEnter checks only the extension, not existence; any other drag keeps the default
            // effect, so the drop is refused.
            if (fileName != null && fileName.EndsWith("." + FileExtensions.RecordingExtension, StringComparison.OrdinalIgnoreCase))
                e.Effect = DragDropEffects.Copy;
        }

        private void InitPluginControls()
        {
            // Outside stand-alone mode the plugin panel stays collapsed and empty.
            if (itemRecorder.HostMode != HostMode.StandAlone)
            {
                splitContainerRepositoryEditorPluginControls.Panel2Collapsed = true;
                return;
            }

            splitContainerRepositoryEditorPluginControls.Panel2.Controls.Add(RemotePluginControls.InitPluginControlsForWinForms(HandlePluginControlShowChangedEvent));
            // The recorder's plugin-pad request toggles the panel, while the plugin callback below
            // sets its state explicitly.
            itemRecorder.OnShowPluginPad += (s, e) =>
            {
                splitContainerRepositoryEditorPluginControls.Panel2Collapsed = !splitContainerRepositoryEditorPluginControls.Panel2Collapsed;
            };
        }

        private void HandlePluginControlShowChangedEvent(bool show)
        {
            // The plugin callback may arrive off the UI thread, so it is re-run there with the
            // same value.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker)(() => HandlePluginControlShowChangedEvent(show)));
                return;
            }

            splitContainerRepositoryEditorPluginControls.Panel2Collapsed = !show;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
} // end namespace
