using System.Windows.Forms;

namespace Ranorex.Core.Remoting.Controls
{
  /// <summary>
  /// UI control that will configure a mobile appplaction
  /// </summary>
  internal interface IRemoteConfigurationControl : IRemoteControl
  {
    /// <summary>
    /// Selected application to run
    /// </summary>
    AppInformation RunApplicationArgument { get; }

    /// <summary>
    /// Selected embedded device
    /// </summary>
    IRemoteEndpointInformation EndpointInformation { get; }

    /// <summary>
    /// True if the recorder can start recording (=> All prerequisites are met)
    /// </summary>
    bool ReadyForRecording { get; }

    /// <summary>
    /// Whether this control allows the user to select a device
    /// </summary>
    bool AllowDeviceSelection { set; }

    /// <summary>
    /// Open the device manager provided through the DeviceManager class
    /// </summary>
    /// <param name="owner">The device manager will be shown in a dialog owned by this form</param>
    DialogResult ShowDeviceManager(IWin32Window owner);
  }
}
