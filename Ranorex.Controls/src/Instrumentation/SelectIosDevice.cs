/*
 * A user control that lists iOS devices and lets the user pick one. FetchDevicesAsync raises the
 * fetching flag and queues FetchDevices on a background STA worker. FetchDevices asks an iOS tool
 * runner for device infos and stores them in a shared FetchDevicesState. DevicesFetched then moves
 * onto the UI thread, fills the combo box, selects the first device and clears the flag.
 * UpdateUIState swaps the refresh button and the progress icon by that flag. The selection handler
 * raises SelectedChanged only when the chosen text differs from the last one it saw.
 */
using Ranorex.Core;
using Ranorex.Core.Remoting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Controls.Instrumentation
{
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S110: Inheritance tree of classes should not be too deep", Justification = ".NET Code")]
  public partial class SelectIosDevice : UserControl
  {
    /// <summary>
    /// Both events start with an empty delegate, so they can be raised without a null check.
    /// </summary>
    public event EventHandler SelectedChanged = delegate { };
    public event EventHandler IsFetchingChanged = delegate { };

    /// <summary>
    /// Stays null when the control is created in the designer, because the constructor returns
    /// before resolving it.
    /// </summary>
    private readonly IToolRunnerFactory toolRunnerFactory = null;
    private readonly BackgroundJobQueueWorker backgroundWorker =
      new BackgroundJobQueueWorker(
        System.Threading.ApartmentState.STA, "iOS Select Device Background Worker");

    private bool isFetchingDevices = false;
    /// <summary>
    /// Last combo text reported through SelectedChanged, kept to suppress repeat notifications for
    /// the same device.
    /// </summary>
    private string selectedDevice = string.Empty;

    public SelectIosDevice()
    {
      InitializeComponent();

      if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
        return;

      toolRunnerFactory = RemoteServiceLocator.Service.Resolve<IToolRunnerFactory>();
    }
    
    #region Public properties

    [Localizable(true), Bindable(true)]
    public string Header
    {
      get { return labelDeploy.Text; }
      set { labelDeploy.Text = value; }
    }

    public bool IsFetchingDevices
    {
      get { return isFetchingDevices; }
      // Raises IsFetchingChanged on every assignment, even when the value does not change.
      private set
      {
        isFetchingDevices = value;

        IsFetchingChanged(this, EventArgs.Empty);
      }
    }

    public IRemoteEndpointInformation Selected
    {
      // Null when nothing is selected, for example after a fetch that found no devices set the
      // index to -1.
      get { return (IRemoteEndpointInformation)comboBoxSelectDevice.SelectedItem; }
    }

    #endregion

    #region Public methods
    
    /// <summary>
    /// Touches controls directly through UpdateUIState, so it must be called on the UI thread. The
    /// flag is set first so that the button and combo box are disabled and the progress icon shows
    /// while the job runs.
    /// </summary>
    public void FetchDevicesAsync()
    {
      IsFetchingDevices = true;
      // Devices starts as an empty array, so DevicesFetched sees zero devices rather than null
      // unless FetchDevices stores a result.
      var state = new FetchDevicesState { Devices = Array.Empty<IRemoteEndpointInformation>() };

      backgroundWorker.Enqueue(ctx => FetchDevices(ctx), state, DevicesFetched, null);

      UpdateUIState();

    }
    #endregion

    #region Private helper methods

    private class FetchDevicesState
    {
      public IRemoteEndpointInformation[] Devices { get; set; }
    }

    private static IToolConfig CreateConfig()
    {
      return RemoteServiceLocator.Service.Resolve<IToolRunnerFactory>().CreateDefaultConfig();
    }

    /// <summary>
    /// Runs on the worker thread and hands its result back only through the job's state object,
    /// never through controls.
    /// </summary>
    private void FetchDevices(BackgroundJobContext ctx)
    {
      var runner = toolRunnerFactory.Create(RemotePlatform.Ios, CreateConfig());

      var devices = runner.GetDeviceInfos().ToArray();

      ((FetchDevicesState)ctx.State).Devices = devices;
    }

    private void DevicesFetched(BackgroundJobContext ctx)
    {
      // The completion callback may arrive off the UI thread; Invoke re-enters this method
      // synchronously on the UI thread.
      if (this.InvokeRequired)
      {
        this.Invoke((MethodInvoker)delegate {
          DevicesFetched(ctx);
        });
        return;
      }

      var state = (FetchDevicesState)ctx.State;
      comboBoxSelectDevice.Items.Clear();
      comboBoxSelectDevice.Items.AddRange(state.Devices);
      //if device is already connected select it (index -> 0), if there is no device it will be -1
      comboBoxSelectDevice.SelectedIndex = state.Devices.Length == 0 ? -1 : 0;
      // The flag is cleared before UpdateUIState re-enables the combo box, and the next line then
      // disables it again when the list is empty. Example: 0 devices gives index -1, a disabled
      // combo box and the no-devices label shown.
      IsFetchingDevices = false;
      UpdateUIState();
      comboBoxSelectDevice.Enabled = state.Devices.Length != 0;
      lNoDevices.Visible = state.Devices.Length == 0;
    }

    private void HandleButtonRefreshDevicesClick(object sender, EventArgs e)
    {
      comboBoxSelectDevice.Items.Clear();
      FetchDevicesAsync();
    }

    private void UpdateUIState()
    {
      // Chained assignment: both controls get the same enabled state.
      buttonRefreshDevices.Enabled =
      comboBoxSelectDevice.Enabled = !IsFetchingDevices;

      pictureBoxDeviceProgressIndicator.Visible = IsFetchingDevices;
      buttonRefreshDevices.Visible = !isFetchingDevices;
    }

    #endregion

    #region Event handlers

    private void SelectIosDevice_Load(object sender, EventArgs e)
    {
        longToolTip.SetToolTip(labelDevicesDesc, Properties.Resources.DescUsbDevices);
        longToolTip.SetToolTip(pbInfo, Properties.Resources.DescUsbDevices);
    }
    
    private void HandleComboBoxSelectDeviceSelectedIndexChanged(object sender, EventArgs e)
    {
      // Clearing the items or setting the index to -1 also fires this event with no selected item,
      // and those cases are ignored along with reselecting the same text.
      if (comboBoxSelectDevice.Text == selectedDevice || comboBoxSelectDevice.SelectedItem == null)
        return;

      selectedDevice = comboBoxSelectDevice.Text;

      SelectedChanged(this, EventArgs.Empty);

      UpdateUIState();
    }
    #endregion

  }
}
