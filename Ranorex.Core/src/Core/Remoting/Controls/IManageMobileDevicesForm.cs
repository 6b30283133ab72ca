using System.Windows.Forms;

namespace Ranorex.Core.Remoting.Controls
{
    /// <summary>
    /// User inteface component for selecting a mobile device on the local network
    /// </summary>
    public interface IManageMobileDevicesForm
    {
        /// <summary>
        /// Sets the AllowDeviceSelection property.
        /// If the <see cref="AllowDeviceSelection" /> property is set to <code>false</code>, end users will not be able to specify a new device.
        /// This way, a test project may be automatically be updated when the user changes the device.
        /// If it is set to <code>true</code>, the user myst close and re-open the project manually if the connection was lost, or the
        /// device was changed.
        /// <para>Must be set before a user interface is shown using <see cref="ShowDialog"/>.</para>
        /// </summary>
        bool AllowDeviceSelection { set; }

        /// <summary>
        /// The value of the <see cref="Selected" /> property is set after <see cref="ShowDialog" /> is called.
        /// </summary>
        IRemoteEndpointInformation Selected { get; }

        /// <summary>
        /// Shows the device selection dialog modally.
        /// </summary>
        DialogResult ShowDialog(IWin32Window owner);
    }
}
