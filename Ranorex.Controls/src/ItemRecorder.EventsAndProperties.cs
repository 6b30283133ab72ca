using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
    public partial class ItemRecorder
    {
        private bool isReadOnly;
        private bool showConfig = true;
        private bool useFileWatching = true;
        private bool recordReplayEnabled = true;

        /// <summary>
        /// Raised when the recording or its items change.
        /// </summary>
        public event EventHandler RecordingChanged;

        /// <summary>
        /// Raised when a recording was loaded.
        /// </summary>
        public event EventHandler RecordingLoaded;

        /// <summary>
        /// Raised when the name of the recording changes.
        /// </summary>
        public event EventHandler RecordingNameChanged;

        /// <summary>
        /// Raised when the status text changes.
        /// </summary>
        public event EventHandler StatusTextChanged;

        /// <summary>
        /// Raised when the user asks for the code of the recording.
        /// </summary>
        public event EventHandler ViewCode;

        /// <summary>
        /// Raised when the plug-in pad is to be shown.
        /// </summary>
        public event EventHandler OnShowPluginPad;

        /// <summary>
        /// Raised when the selected items of the list change.
        /// </summary>
        public event EventHandler<EventArgs> SelectedEntriesChanged;

        /// <summary>
        /// Raised when the objects of the property grid change.
        /// </summary>
        public event Action SelectedObjectsChanged;

        /// <summary>
        /// Asks the host for the repository items that user code of the recording uses.
        /// </summary>
        public event Func<IList<RepositoryEntry>> BoundUserCodeRepositoryItemsRequested;

        /// <summary>
        /// The recording shown and edited.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RecordTable CurrentRecordTable
        {
            get { return recordTable; }
            set { OnSetRecordTable(value, true); }
        }

        /// <summary>
        /// The items of the current recording.
        /// </summary>
        [Browsable(false)]
        public IList<RecordItem> CurrentRecordedItems
        {
            get { return recordTable != null ? (IList<RecordItem>)recordTable.RecordedItems : new List<RecordItem>(); }
        }

        /// <summary>
        /// The repository of the current recording.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ElementRepository CurrentRepository
        {
            get { return recordTable != null ? recordTable.Repository : null; }
            set
            {
                if (recordTable != null)
                    recordTable.Repository = value;
            }
        }

        /// <summary>
        /// The repository editor that shows the recording's repository.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RepositoryEditor RepositoryEditor
        {
            get { return repositoryEditor; }
            set
            {
                if (repositoryEditor != null)
                {
                    repositoryEditor.RepositoryChanged -= repositoryEditor_RepositoryChanged;
                    repositoryEditor.RepositoryLoaded -= RepositoryEditor_RepositoryLoaded;
                }
                repositoryEditor = value;
                if (repositoryEditor != null)
                {
                    repositoryEditor.RepositoryChanged += repositoryEditor_RepositoryChanged;
                    repositoryEditor.RepositoryLoaded += RepositoryEditor_RepositoryLoaded;
                    repositoryEditor.HostWindowProvider = hostWindowProvider;
                }
            }
        }

        /// <summary>
        /// The host the control runs in.
        /// </summary>
        [DefaultValue(HostMode.StandAlone)]
        public HostMode HostMode
        {
            get { return hostMode; }
            set { hostMode = value; }
        }

        /// <summary>
        /// Whether the recording may not be changed.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                isReadOnly = value;
            }
        }

        /// <summary>
        /// Whether the recording has changes that are not saved.
        /// </summary>
        [Browsable(false)]
        public bool IsDirty
        {
            get { return recordTable != null && recordTable.IsDirty; }
        }

        /// <summary>
        /// Whether recording and replay may be started.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool RecordReplayEnabled
        {
            get { return recordReplayEnabled; }
            set
            {
                recordReplayEnabled = value;
                imageButtonRecord.Enabled = value;
                SetPlayButtonState(null);
            }
        }

        /// <summary>
        /// The name of the current recording.
        /// </summary>
        [Browsable(false)]
        public string RecordingName
        {
            get { return recordTable != null ? recordTable.Name : string.Empty; }
        }

        /// <summary>
        /// Whether the recording file is watched for changes by other programs.
        /// </summary>
        [DefaultValue(true)]
        public bool UseFileWatching
        {
            get { return useFileWatching; }
            set { useFileWatching = value; }
        }

        /// <summary>
        /// Whether the settings button is shown.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowConfig
        {
            get { return showConfig; }
            set
            {
                showConfig = value;
                imageButtonSettings.Visible = value;
            }
        }

        /// <summary>
        /// Whether the new, open and save buttons are shown.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowNewOpenSave
        {
            get { return showNewOpenSave; }
            set
            {
                showNewOpenSave = value;
                newToolButton.Visible = value;
                loadToolButton.Visible = value;
                saveToolButton.Visible = value;
                saveAsToolButton.Visible = value;
            }
        }

        /// <summary>
        /// The status of the last operation.
        /// </summary>
        [Browsable(false)]
        public RecorderStatus CurrentStatus
        {
            get { return currentStatus; }
        }

        /// <summary>
        /// The text of the last status.
        /// </summary>
        [Browsable(false)]
        public string CurrentStatusText
        {
            get { return currentStatusText; }
        }

        /// <summary>
        /// The context menu item that shows the item properties.
        /// </summary>
        [Browsable(false)]
        public ToolStripMenuItem ShowPropertiesMenuItem
        {
            get { return showPropertiesMenuItem; }
        }

        /// <summary>
        /// The context menu item that finds the test modules using the recording.
        /// </summary>
        [Browsable(false)]
        public ToolStripMenuItem FindTestModuleReferencesMenuItem
        {
            get { return findTestModuleReferencesMenuItem; }
        }

        /// <summary>
        /// The context menu item that moves the selected items to a new recording.
        /// </summary>
        [Browsable(false)]
        public ToolStripMenuItem MoveToNewRecordingMenuItem
        {
            get { return moveToNewRecordingToolStripMenuItem; }
        }

        protected bool TryInvoke(out object returnValue, Delegate method, params object[] args)
        {
            return TryInvokeInternal(out returnValue, Invoke, method, args);
        }

        protected bool TryBeginInvoke(out IAsyncResult asyncResult, Delegate method, params object[] args)
        {
            object result;
            var invoked = TryInvokeInternal(out result, BeginInvoke, method, args);
            asyncResult = result as IAsyncResult;
            return invoked;
        }
    }
}
