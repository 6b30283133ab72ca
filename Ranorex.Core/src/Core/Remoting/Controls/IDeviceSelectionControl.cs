using System;
using System.Windows.Forms;

namespace Ranorex.Core.Remoting.Controls
{
  /// <summary>
  /// Control that will allow selection of android devices
  /// </summary>
  public interface IDeviceSelectionControl : IRemoteControl
  {
    /// <summary>
    /// Occurs when the device list is refreshed
    /// </summary>
    event EventHandler DevicesLoaded;

    /// <summary>
    /// Occurs when the device selection changed.
    /// </summary>
    event EventHandler<DeviceSelectionChangedEventArgs> OnDeviceSelectionChanged;

    /// <summary>
    /// Whether this control allows the user to select a device
    /// </summary>
    bool AllowDeviceSelection { set; }

    /// <summary>
    /// Filters the devices shown in the listbox by the provided connection type
    /// </summary>
    RemoteConnectionType ConnectionTypeFilter { get; set; }

    /// <summary>
    /// Filters the devices shown in the listbox by the provided platform
    /// </summary>
    RemotePlatform DevicePlatformFilter { get; set; }
    
    /// <summary>
		/// Whether to display modal error dialogs to users, or return those instead
		/// </summary>
		bool DisplayErrors { get; set; }
		
    /// <summary>
    /// Gets the currently selected endpoint
    /// </summary>
    /// <returns>The information of the selected endpoint</returns>
    IRemoteEndpointInformation Selected { get; }

    /// <summary>
    /// Selects the device by display name. May be null
    /// </summary>
    /// <param name="displayName">Display name of the device</param>
    void SelectDeviceByDisplayName(string displayName);
    
    /// <summary>
    /// Open the device manager provided through the DeviceManager class
    /// </summary>
    /// <param name="owner">The device manager will be shown in a dialog owned by this form</param>
    DialogResult ShowDeviceManager(IWin32Window owner);

    /// <summary>
    /// Select a device by its display name. The conversion is note reversible. 
    /// </summary>
    /// <param name="displayName">Device name that should have been generated through RemoteEndpointVisitor.DisplayName</param>
    bool TrySelectDeviceByDisplayName(string displayName);
    
    /// <summary>
    /// Set a tooltip on the error image.
    /// NOTE: Should be called after <see cref="SelectDeviceByDisplayName"/>
    /// in order to bubble up to UI elements.
    /// </summary>
    /// <param name="title">bubble header/title</param>
    /// <param name="message">content of the bubble</param>
    void SetDeviceErrorTooltip(string title, string message);
  }
}
