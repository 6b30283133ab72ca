/*
 * Provides the shared editor for file-based data connectors: a file name box, a browse button and
 * an include-file check box. Typing restarts a 500 ms timer, and when it ticks, the class signals
 * a config change and calls the virtual OnFilenameTextChanged, which subclasses extend. OnRefresh
 * subscribes to a process-wide file-change service, so edits to the resolved file re-run OnRefresh
 * on the UI thread, and Dispose unsubscribes. SetConfigData and SaveConfigData move the file name
 * and include-file state between the controls and the cached FileDataConnector.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Data;

namespace Ranorex.Controls
{
    using Button = System.Windows.Forms.Button;
    using Container = System.ComponentModel.Container;
    using CheckBox = System.Windows.Forms.CheckBox;
    public class FileConnectorConfig : DataConnectorConfig
    {
        private IContainer components;
        private CheckBox checkBoxIncludeFile;
        private Button buttonOpenFile;
        private Label labelFileName;
        private TextBox textBoxFileName;
        private Timer fileNameChangeTimer;

        public FileConnectorConfig()
        {
            this.InitializeComponent();
        }

        public event EventHandler<FileFilterRequestArgs> FileFilterRequest;

        internal TextBox FileNameTextBox => this.textBoxFileName;

        internal CheckBox CopyFileCheckBox => this.checkBoxIncludeFile;

        /// <summary>
        /// Every file check and watcher comparison uses this resolved path rather than the raw
        /// text.
        /// </summary>
        protected string ResolvedFileName => FileDataConnector.ResolveFilename(this.FileNameTextBox.Text, false);

        private FileDataConnector SourceFromClassType => this.DataCache?.Connector as FileDataConnector;

        /// <summary>
        /// Applies only when the cache holds a FileDataConnector. The base call comes last, after
        /// the file controls are filled.
        /// </summary>
        public override void SetConfigData()
        {
            if (null != this.SourceFromClassType)
            {
                this.checkBoxIncludeFile.CheckState = this.SourceFromClassType.IncludeFile;
                this.textBoxFileName.Text = this.SourceFromClassType.FileName;
                base.SetConfigData();
            }
        }

        /// <summary>
        /// May throw before anything is written. When DataCache is null, nothing is saved, so
        /// subclasses create the cache before calling this. A reload is flagged only for loaded
        /// data whose resolved file name changed, so two spellings of the same path do not force
        /// one.
        /// </summary>
        public override void SaveConfigData()
        {
            CheckInputRequirements();
            if (this.DataCache != null)
            {
                if (this.DataCache.Loaded && FileDataConnector.ResolveFilename(this.SourceFromClassType.FileName, false) != FileDataConnector.ResolveFilename(this.textBoxFileName.Text, false))
                {
                    this.IsReloadDataRequired = true;
                }

                this.SourceFromClassType.FileName = this.textBoxFileName.Text;
                this.SourceFromClassType.IncludeFile = this.checkBoxIncludeFile.CheckState;
                base.SaveConfigData();
            }
        }

        /// <summary>
        /// The copy carries only the name, file text and check-box states, and no DataCache.
        /// </summary>
        internal override DataConnectorConfig CreateCopy(string newName)
        {
            var config = new FileConnectorConfig
            {
                TextBoxNameText = newName
            };

            config.FileNameTextBox.Text = this.FileNameTextBox.Text;
            config.checkBoxAutoLoad.CheckState = this.checkBoxAutoLoad.CheckState;
            config.CopyFileCheckBox.CheckState = this.CopyFileCheckBox.CheckState;

            return config;
        }

        /// <summary>
        /// Ignored once disposed or while hidden. The path comparison ignores case, and Invoke runs
        /// OnRefresh on the control's UI thread.
        /// </summary>
        internal void FileChangeWatcher_FileChanged(object sender, FileChangeWatcher.FileChangedEventArgs e)
        {
            if (!IsDisposed && Visible)
            {
                var fileEntering = e.FileName;
                if (fileEntering.Equals(ResolvedFileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    Invoke((MethodInvoker)OnRefresh);
                }
            }
        }

        /// <summary>
        /// Removing before adding keeps a single subscription however often refresh runs. A failure
        /// is only logged.
        /// </summary>
        protected virtual void OnRefresh()
        {
            try
            {
                FileChangeWatcherService.Instance.FileChanged -= this.FileChangeWatcher_FileChanged;
                FileChangeWatcherService.Instance.FileChanged += this.FileChangeWatcher_FileChanged;
            }
            catch (Exception e)
            {
                logger.Warn($"OnRefresh event registration/unregistration failed. for ResolvedFileName: {ResolvedFileName} Error: {e}");
            }
        }

        protected override void ConfigControlsVisible(bool visible)
        {
            base.ConfigControlsVisible(visible);

            this.labelFileName.Visible = visible;
            this.textBoxFileName.Visible = visible;
            this.buttonOpenFile.Visible = visible;
            this.checkBoxIncludeFile.Visible = visible;
        }

        protected override void CheckInputRequirements()
        {
            base.CheckInputRequirements();

            var fileNameError = this.ValidateFilename();
            if (null != fileNameError)
            {
                throw fileNameError;
            }
        }

        protected void ClearFileNameError()
        {
            this.ClearInputError(this.labelFileName);
        }

        protected void SetFileNameError(string message)
        {
            this.SetInputError(this.labelFileName, message);
        }

        protected virtual void OnFilenameTextChanged()
        {
            this.ValidateFilename();
        }

        /// <summary>
        /// An empty name returns an error but clears the label's mark. A missing file shows a short
        /// message on the label, while the exception carries the full text.
        /// </summary>
        private Exception ValidateFilename()
        {
            Exception e = null;

            if (string.IsNullOrEmpty(this.textBoxFileName.Text))
            {
                this.ClearFileNameError();

                e = new ArgumentException("source '" + this.TextBoxName.Text + "' has an empty filename.");
            }
            else if (!File.Exists(FileDataConnector.ResolveFilename(this.textBoxFileName.Text, false)))
            {
                var message = "File '" + this.textBoxFileName.Text + "' not found.";
                this.SetFileNameError("Invalid file name.");
                e = new ArgumentException(message);
            }
            else
            {
                this.ClearFileNameError();
            }

            return e;
        }

        /// <summary>
        /// The filter is set only when a handler is subscribed. Choosing a file sets the text box,
        /// which restarts the filename timer.
        /// </summary>
        private void buttonOpenFile_Click(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog();

            if (null != this.FileFilterRequest)
            {
                var args = new FileFilterRequestArgs();
                this.FileFilterRequest(this, args);
                dlg.Filter = args.FileFilter;
            }

            dlg.RestoreDirectory = true;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                this.textBoxFileName.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Disabling and re-enabling restarts the 500 ms interval, so the timer ticks once after
        /// the last keystroke. For example, five quick keystrokes give a single tick.
        /// </summary>
        private void textBoxFileName_TextChanged(object sender, EventArgs e)
        {
            if (this.IsConfigLoaded)
            {
                this.fileNameChangeTimer.Enabled = false;
                this.fileNameChangeTimer.Enabled = this.IsConfigLoaded;
            }
        }

        private void checkBoxIncludeFile_CheckStateChanged(object sender, EventArgs e)
        {
            if (this.IsConfigLoaded)
            {
                this.OnDataConnectorConfigChanged();
            }
        }

        /// <summary>
        /// The timer is one-shot and stops on each tick. OnFilenameTextChanged runs even before the
        /// config is loaded, and overrides apply their own guard.
        /// </summary>
        private void fileNameChangeTimer_Tick(object sender, EventArgs e)
        {
            this.fileNameChangeTimer.Enabled = false;
            if (this.IsConfigLoaded)
            {
                this.OnDataConnectorConfigChanged();
            }

            this.OnFilenameTextChanged();
        }

        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// FileFilter starts empty, so the dialog gets an empty filter unless a handler sets one.
        /// </summary>
        public class FileFilterRequestArgs : EventArgs
        {
            public string FileFilter { get; set; } = string.Empty;
        }


        /// <summary>
        /// Unsubscribes from the process-wide watcher service, so the service no longer holds this
        /// control or calls into it after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                FileChangeWatcherService.Instance.FileChanged -= this.FileChangeWatcher_FileChanged;
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileConnectorConfig));
            this.checkBoxIncludeFile = new System.Windows.Forms.CheckBox();
            this.buttonOpenFile = new System.Windows.Forms.Button();
            this.labelFileName = new System.Windows.Forms.Label();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.fileNameChangeTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            // 
            // checkBoxAutoLoad
            // 
            resources.ApplyResources(this.checkBoxAutoLoad, "checkBoxAutoLoad");
            // 
            // maskContainer
            // 
            resources.ApplyResources(this.maskContainer, "maskContainer");
            // 
            // checkBoxIncludeFile
            // 
            resources.ApplyResources(this.checkBoxIncludeFile, "checkBoxIncludeFile");
            this.checkBoxIncludeFile.Name = "checkBoxIncludeFile";
            this.checkBoxIncludeFile.UseVisualStyleBackColor = true;
            this.checkBoxIncludeFile.CheckStateChanged += new System.EventHandler(this.checkBoxIncludeFile_CheckStateChanged);
            // 
            // buttonOpenFile
            // 
            resources.ApplyResources(this.buttonOpenFile, "buttonOpenFile");
            this.buttonOpenFile.Name = "buttonOpenFile";
            this.buttonOpenFile.UseVisualStyleBackColor = true;
            this.buttonOpenFile.Click += new System.EventHandler(this.buttonOpenFile_Click);
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.TextChanged += new System.EventHandler(this.textBoxFileName_TextChanged);
            // 
            // fileNameChangeTimer
            // 
            this.fileNameChangeTimer.Interval = 500;
            this.fileNameChangeTimer.Tick += new System.EventHandler(this.fileNameChangeTimer_Tick);
            // 
            // FileConnectorConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxIncludeFile);
            this.Controls.Add(this.buttonOpenFile);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.textBoxFileName);
            this.Name = "FileConnectorConfig";
            this.Controls.SetChildIndex(this.maskContainer, 0);
            this.Controls.SetChildIndex(this.checkBoxAutoLoad, 0);
            this.Controls.SetChildIndex(this.labelName, 0);
            this.Controls.SetChildIndex(this.textBoxFileName, 0);
            this.Controls.SetChildIndex(this.labelFileName, 0);
            this.Controls.SetChildIndex(this.buttonOpenFile, 0);
            this.Controls.SetChildIndex(this.checkBoxIncludeFile, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
