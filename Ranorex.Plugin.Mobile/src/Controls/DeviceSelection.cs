/*
 * A WinForms user control that lists enabled remote endpoints from the mobile devices service in a
 * read-only combo box, filtered by a platform bitmask and a connection type, and reports selection
 * changes to listeners. LoadDevices reloads the endpoint storage and rebuilds the filtered devices
 * list. UpdateUI then refills the combo box with display names, so combo index i always refers to
 * devices[i]. TrySelectLastDevice afterwards restores the previously chosen device by display
 * name. Endpoint changes arrive through a subscription taken in the constructor and dropped in
 * Dispose, and UI work is marshaled to the UI thread with Invoke. A warning icon with a balloon
 * tooltip shows when the selected device's channel is neither connected nor connecting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Controls;
using Ranorex.Common.Validation;
using Ranorex.Plugin.Mobile.Device;
using Ranorex.Plugin.Mobile.Discovery;
using NLog;

namespace Ranorex.Plugin.Mobile.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
    using ToolTip = System.Windows.Forms.ToolTip;
    using Container = System.ComponentModel.Container;
    using ComboBox = System.Windows.Forms.ComboBox;
    /// <summary>
    /// Implementation of an <see cref="IDeviceSelectionControl"/>
    /// </summary>
    internal class DeviceSelection : UserControl, IDeviceSelectionControl
    {
        /// <summary>
        /// InitializeComponent must run before anything touches cbDevice or the icon. The endpoints
        /// subscription comes last; its handler ignores events until the window handle exists.
        /// </summary>
        internal DeviceSelection(IMobileDevicesService service)
        {
            this.service = service;

            InitializeComponent();

            DisplayErrors = true;

            // The service is static, so this handler keeps the control reachable until Dispose
            // removes it.
            RemoteServiceLocator.Service.EndpointsChangedEvent += RemoteEndpointFactory_EndpointsChangedEvent;
        }

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly IMobileDevicesService service;
        /// <summary>
        /// Stored as a display name rather than an index, because indices shift whenever the list
        /// is rebuilt; it is updated in cbDevice_SelectedIndexChanged.
        /// </summary>
        private string lastSelectedDevice;
        private bool toolTipVisible;
        /// <summary>
        /// Set only when DisplayDeviceStatus shows the icon, and read by the tooltip on MouseEnter
        /// to format the status.
        /// </summary>
        private IRemoteEndpoint warningEndpoint;
        private RemoteConnectionType connectionTypeFilterCls;
        /// <summary>
        /// Kept parallel to cbDevice.Items: UpdateUI adds one name per entry in this order, and
        /// Selected and the handlers index both lists with the same SelectedIndex.
        /// </summary>
        private List<EndpointInformation> devices = new List<EndpointInformation>();
        private string deviceErrorTooltipTitle = "Cannot start Recording";
        /// <summary>
        /// Used as a format string, with {0} filled by Environment.NewLine and {1} by the endpoint
        /// status.
        /// </summary>
        private string deviceErrorTooltipMessage = MobileResources.MsgDevideStartRecordingWarning2A;
        /// <summary>
        /// Sets the low 28 bits, so any platform whose flag lies in those bits passes the AND test
        /// in LoadDevices until a narrower filter is assigned.
        /// </summary>
        private RemotePlatform devicePlatformFilterCls = (RemotePlatform)0x0FFFFFFF;
        /// <summary>
        /// Recomputed in Paint as 2 - DpiX/96: 96 DPI gives 1, while 144 DPI gives 0.5, which
        /// selects the alternate tooltip offset.
        /// </summary>
        private float scaleFactor = 1f;

        private IContainer components;
        private ComboBox cbDevice;
        private PictureBox pictureBoxWarning;
        private ToolTip toolTipWarning;

        /// <summary>
        /// Filter platform.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RemotePlatform DevicePlatformFilter
        {
            set
            {
                // Assigning the filter reloads and redraws the list at once, so the shown items
                // always match the current filter.
                devicePlatformFilterCls = value;
                LoadDevices();
                UpdateUI();
            }
            get { return devicePlatformFilterCls; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RemoteConnectionType ConnectionTypeFilter
        {
            set
            {
                connectionTypeFilterCls = value;
                LoadDevices();
                UpdateUI();
            }
            get { return connectionTypeFilterCls; }
        }

        /// <summary>
        /// Indicates if the warning icon should be displayed when the device is not connected.
        /// </summary>
        public bool DisplayErrors { get; set; }

        /// <summary>
        /// Indicates if the device selection is selectable.
        /// </summary>
        public bool AllowDeviceSelection
        {
            private get;
            set;
        }

        /// <summary>
        /// Returns the currently selected <see cref="IRemoteEndpointInformation"/>.
        /// </summary>
        /// <value>Currently selected <see cref="IRemoteEndpointInformation"/>.</value>
        public IRemoteEndpointInformation Selected
        {
            get
            {
                // Relies on the items and devices lists being parallel; returns null while the
                // placeholder text is shown (index -1).
                if (cbDevice.SelectedIndex >= 0 && cbDevice.Items.Count > 0)
                    return devices[cbDevice.SelectedIndex];
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the control itself.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Reloads the available devices.
        /// </summary>
        /// <param name="owner">Parent window</param>
        /// <returns>Always <see cref="DialogResult.OK"/></returns>
        public DialogResult ShowDeviceManager(IWin32Window owner)
        {
            return ManageDevices(owner);
        }

        /// <summary>
        /// Select a device in the <see cref="DeviceSelection"/> control by its display name.
        /// </summary>
        /// <param name="displayName">The display name of the device.</param>
        /// <exception cref="ArgumentException">If the device is not found.</exception>
        public void SelectDeviceByDisplayName(string displayName)
        {
            // If this device is already selected there is nothing to do.
            if (cbDevice.Text == displayName)
                return;

            // Search for the device by its display name (case insensitive).
            for (int i = 0; i < cbDevice.Items.Count; ++i)
            {
                // Items are cast to string because UpdateUI only adds DisplayName strings. The
                // first case-insensitive match wins, and setting SelectedIndex raises
                // SelectedIndexChanged, which notifies listeners and records lastSelectedDevice.
                if (string.Equals(displayName, (string)cbDevice.Items[i], StringComparison.InvariantCultureIgnoreCase))
                {
                    cbDevice.SelectedIndex = i;
                    return;
                }
            }

            // Reached when no item matches, including when the list is empty.
            throw new ArgumentException(String.Format(MobileResources.ExcInvalidDeviceName1A, displayName));
        }
        /// <summary>
        /// Try to select a device in the <see cref="DeviceSelection"/> control by its display name.
        /// </summary>
        /// <param name="displayName">The display name of the device.</param>
        public bool TrySelectDeviceByDisplayName(string displayName)
        {
            try
            {
                // Any exception counts as failure, including one thrown by an
                // OnDeviceSelectionChanged handler during the index change.
                SelectDeviceByDisplayName(displayName);
            }
            catch
            {
                return false;
            }
            return true;
        }

        // event used to notify the device selection that the selected device has changed
        // Argument: new Device (can be null if nothing selected)
        public event EventHandler<DeviceSelectionChangedEventArgs> OnDeviceSelectionChanged = delegate { };
        /// <summary>
        /// Both events start with an empty delegate so they can be raised without a null check.
        /// </summary>
        public event EventHandler DevicesLoaded = delegate { };

        /// <summary>
        /// Set title and message of the tooltip that is displayed when a device is not connected.
        /// </summary>
        public void SetDeviceErrorTooltip(string title, string message)
        {
            // The new texts take effect the next time the pointer enters the warning icon; the
            // message must stay a valid format string for the call in
            // pictureBoxWarning_MouseEnter.
            deviceErrorTooltipTitle = title.CheckNotNull("title");
            deviceErrorTooltipMessage = message.CheckNotNull("message");
        }

        private void RemoteEndpointFactory_EndpointsChangedEvent(object sender, EventArgs e)
        {
            // The event can fire before the handle exists or after disposal; both cases are
            // skipped.
            if (!IsDisposed && IsHandleCreated)
            {
                // endpoints changed, reload/invalidate available devices
                LoadDevices();
                UpdateUI();
                TrySelectLastDevice();
            }
        }

        /// <summary>
        /// Only reloads the list; owner is not used and the result is always OK.
        /// </summary>
        private DialogResult ManageDevices(IWin32Window owner)
        {
            LoadDevices();
            return DialogResult.OK;
        }

        /// <summary>
        /// Matches by display name and returns 0 when no entry matches, the same result as a match
        /// at the first position.
        /// </summary>
        private int GetIndexOf(IRemoteEndpointInformation device)
        {
            for (int i = 0; i < devices.Count; i++)
            {
                if (devices[i].DisplayName == device.DisplayName)
                    return i;
            }

            return 0;
        }

        /// <summary>
        /// Loads all available devices from the service and matches
        /// them against the given platformFilter.
        /// </summary>
        private void LoadDevices()
        {
            // In the designer there is no running service, so nothing is loaded.
            if (DesignMode)
                return;

            // are we on the right thread?
            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the load.
                Invoke(new MethodInvoker(LoadDevices));
            }
            else if (!IsDisposed && IsHandleCreated)
            {
                // Storage is reloaded before copying, so the list reflects the current persisted
                // endpoints.
                service.EndpointInformationStorage.Load();

                var Devices = new List<EndpointInformation>(service.EndpointInformationStorage.Endpoints);
                this.devices = new List<EndpointInformation>();

                foreach (var device in Devices)
                {
                    // A device is kept only if it is enabled and shares at least one platform bit
                    // with the filter; with a filter holding a single flag, only devices carrying
                    // that flag remain.
                    if (device.Enabled && ((device.Platform.MobilePlatform & devicePlatformFilterCls) != (RemotePlatform)0))
                    {
                        // Default means no connection-type filtering; any other value requires an
                        // exact match.
                        if ((connectionTypeFilterCls == RemoteConnectionType.Default) || (device.ConnectionType == connectionTypeFilterCls))
                        {
                            devices.Add(device);
                        }
                    }
                }

                // Triggers Paint, which repositions the warning icon and recomputes scaleFactor.
                Invalidate();

                UpdateUI();

                // Clears the selection and shows the prompt before TrySelectLastDevice tries to
                // restore the earlier choice.
                cbDevice.SelectedIndex = -1;
                cbDevice.Text = "Choose Device/Emulator...";

                TrySelectLastDevice();
            }

            // Raised outside the handle check, so listeners are notified even when nothing was
            // loaded.
            DevicesLoaded(this, EventArgs.Empty);
        }

        private void UpdateUI()
        {
            // are we on the right thread?
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateUI));
                return;
            }

            if (IsDisposed || !IsHandleCreated)
                return;

            // Items are cleared and re-added in devices order to keep indices parallel.
            cbDevice.Items.Clear();

            // only show devices matching to filter
            cbDevice.Text = "Choose Device/Emulator...";

            foreach (var device in devices)
                cbDevice.Items.Add(device.DisplayName);

            // set status of selected device
            DisplayDeviceStatus();
        }

        private void btnDevices_Click(object sender, EventArgs e)
        {
            ManageDevices(this);
        }

        /// <summary>
        /// Listeners are notified first, then the icon is updated, and only then is the choice
        /// recorded for later restoring.
        /// </summary>
        private void cbDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            // notify application about changed selection
            OnDeviceSelectionChanged(this, new DeviceSelectionChangedEventArgs(Selected));

            // check device state
            DisplayDeviceStatus();

            // Note down the last selected device
            if (cbDevice.SelectedIndex >= 0)
                lastSelectedDevice = devices[cbDevice.SelectedIndex].DisplayName;
            else
                lastSelectedDevice = null;
        }

        /// <summary>
        /// Looks up the live device for the selected entry; an entry the service no longer knows
        /// hides the icon.
        /// </summary>
        private void DisplayDeviceStatus()
        {
            if (cbDevice.SelectedIndex < 0)
            {
                pictureBoxWarning.Visible = false;
                return;
            }

            var deviceInfo = (EndpointInformation)devices[cbDevice.SelectedIndex];

            var device = service.FindExistingDeviceFromInfo(deviceInfo);

            if (device == null)
            {
                logger.Warn(
                    "DisplayDeviceStatus: selected device '{0}' is no longer in the device registry.",
                    deviceInfo.DisplayName);

                pictureBoxWarning.Visible = false;
                return;
            }

            // Relies on the ChannelState ordering: any state before Connected except Connecting
            // counts as not connected, and the icon shows only if DisplayErrors is set.
            // warningEndpoint is not cleared when the icon is hidden.
            if (((device.Status < ChannelState.Connected) && (device.Status != ChannelState.Connecting)) && DisplayErrors)
            {
                pictureBoxWarning.Visible = true;
                warningEndpoint = device;
            }
            else
            {
                pictureBoxWarning.Visible = false;
            }
        }

        private void DeviceSelection_Load(object sender, EventArgs e)
        {
            LoadDevices();
        }

        private void pictureBoxWarning_MouseLeave(object sender, EventArgs e)
        {
            toolTipWarning.Hide(pictureBoxWarning);
            toolTipVisible = false;
        }

        private void pictureBoxWarning_MouseEnter(object sender, EventArgs e)
        {
            // The flag stops repeated Show calls while the pointer stays on the icon; MouseLeave
            // resets it.
            if (!toolTipVisible)
            {
                toolTipWarning.ToolTipTitle = deviceErrorTooltipTitle;
                string msg = string.Format(deviceErrorTooltipMessage, Environment.NewLine, warningEndpoint.Status);
                // Offsets are pixels relative to the icon, and the tooltip stays for 50000 ms
                // unless hidden earlier.
                if (scaleFactor < 1d)
                {
                    toolTipWarning.Show(msg, pictureBoxWarning, 0, -175, 50000);
                }
                else
                {
                    toolTipWarning.Show(msg, pictureBoxWarning, 15, -140, 50000);
                }
                toolTipVisible = true;
            }
        }

        /// <summary>
        /// Marshals to the UI thread and returns the invoked result. Unlike
        /// SelectDeviceByDisplayName, the name match here is case-sensitive, and any exception
        /// yields false.
        /// </summary>
        private bool TrySelectLastDevice()
        {
            try
            {
                if (InvokeRequired)
                    return (bool)Invoke(new Func<bool>(TrySelectLastDevice));

                if (IsDisposed || !IsHandleCreated)
                    return false;

                // Check whether a last device is available and any devices exist
                if ((lastSelectedDevice == null) || (cbDevice.Items.Count <= 0))
                    return false;

                for (int i = 0; i < devices.Count; ++i)
                {
                    // Is the last device among the currently available devices?
                    if (devices[i].DisplayName == lastSelectedDevice)
                    {
                        // Get that device
                        cbDevice.SelectedIndex = i;
                        // Listeners are notified explicitly after the index is set.
                        OnDeviceSelectionChanged(this, new DeviceSelectionChangedEventArgs(
                                                       (IRemoteEndpointInformation)devices[i]));
                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        // delegate used to invoke UI operation on the UI thread from a background thread
        private delegate TRet Func<TRet>();

        /// <summary>
        /// Allows only navigation, escape and enter keys, so no text can be typed into the device box.
        /// </summary>
        private void cbDevice_KeyDown(object sender, KeyEventArgs e)
        {
            // Suppressing every other key keeps the box text equal to one of the listed names or
            // the prompt.
            if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down && e.KeyCode != Keys.Escape && e.KeyCode != Keys.Enter)
            {
                e.SuppressKeyPress = true;
            }
        }

        private void DeviceSelection_Paint(object sender, PaintEventArgs e)
        {
            // Keeps the icon 40 px inside the right edge of the combo box after resizing.
            pictureBoxWarning.Left = cbDevice.Left + cbDevice.Width - 40;
            scaleFactor = 2f - e.Graphics.DpiX / 96f;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing here releases the control from the static service.
                RemoteServiceLocator.Service.EndpointsChangedEvent -= RemoteEndpointFactory_EndpointsChangedEvent;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout comes from the resource file, and AutoScaleMode is None, so controls are not
        /// scaled automatically; Paint places the warning icon itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceSelection));
            this.cbDevice = new ComboBox();
            this.pictureBoxWarning = new PictureBox();
            this.toolTipWarning = new ToolTip(this.components);
            ((ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // cbDevice
            // 
            resources.ApplyResources(this.cbDevice, "cbDevice");
            this.cbDevice.FormattingEnabled = true;
            this.cbDevice.Name = "cbDevice";
            this.cbDevice.SelectedIndexChanged += new EventHandler(this.cbDevice_SelectedIndexChanged);
            this.cbDevice.KeyDown += new KeyEventHandler(this.cbDevice_KeyDown);
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.BackColor = Color.Transparent;
            this.pictureBoxWarning.Image = MobileResources.warning;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            this.pictureBoxWarning.MouseEnter += new EventHandler(this.pictureBoxWarning_MouseEnter);
            this.pictureBoxWarning.MouseLeave += new EventHandler(this.pictureBoxWarning_MouseLeave);
            // 
            // toolTipWarning
            // 
            this.toolTipWarning.AutomaticDelay = 5000;
            this.toolTipWarning.IsBalloon = true;
            this.toolTipWarning.ShowAlways = true;
            this.toolTipWarning.ToolTipIcon = ToolTipIcon.Warning;
            // 
            // DeviceSelection
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.pictureBoxWarning);
            this.Controls.Add(this.cbDevice);
            this.Name = "DeviceSelection";
            this.Load += new EventHandler(this.DeviceSelection_Load);
            this.Paint += new PaintEventHandler(this.DeviceSelection_Paint);
            ((ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
