using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;

namespace Ranorex.Plugin.Mobile.Device
{
	internal partial interface IMobileDevice
	{
		/// <summary>
		/// Gets the display name of the device.
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// Gets the plattform type of the device.
		/// </summary>
		RemotePlatform Platform { get; }

		/// <summary>
		/// Gets the plattform type of the device.
		/// </summary>
		string DevicePlattform { get; }

		/// <summary>
		/// Gets the name of the device.
		/// </summary>
		string DeviceName { get; }

		/// <summary>
		/// Gets the manufacturer of the device.
		/// </summary>
		string DeviceManufacturer { get; }

		/// <summary>
		/// Gets the id of the device.
		/// </summary>
		string DeviceId { get; }

		/// <summary>
		/// Gets the device information.
		/// </summary>
		IRemoteEndpointInformation RemoteInfo { get; }

		MobileDeviceFlavorElement FlavorElement { get; set; }

		/// <summary>
		/// Gets the device's current status.
		/// </summary>
		ChannelState Status { get; }

		/// <summary>
		/// Gets the status message of the device which includes extended information.
		/// </summary>
		string StatusMessage { get; }

		/// <summary>
		/// Gets the host (<see cref="System.Net.IPAddress"/>) of the Ranorex target.
		/// </summary>
		string Host { get; }

		/// <summary>
		/// Gets the default connection port (<see cref="DefaultPort"/>) of the Ranorex target to which to connect to.
		/// </summary>
		int DefaultPort { get; }

		/// <summary>
		/// Gets the listener port in case <see cref="IMobileDevice"/> proactively connected to
		/// the Ranorex target that target queried this port (<see cref="PortListener"/>) from this device
		/// and now has established a connection (<see cref="ITargetModel.Host"/> + <see cref="ITargetModel.Port"/>).
		/// </summary>
		int Port { get; }

		/// <summary>
		/// Gets the collection of app informations compatible for the current device.
		/// Compatibility means that that Ranorex was deployed and the app configuration
		/// with the Ranorex settings is present.
		/// </summary>
		IList<AppInformation> RanorexCompatibleApps { get; }

		/// <summary>
		/// Gets the compatibility error if present.
		/// </summary>
		/// <value>The compatibility error if present otherwise null.</value>
		IList<CompatibilityCheckError> CheckCompatibility();

		/// <summary>
		/// Disallow or allow movement capturing.
		/// If disallowed all generated events will be ignored/skip.
		/// Freezes the tree inspector to prevent screen updates.
		/// </summary>
		/// <param name="enable"><c>true</c> to start movement capture; <c>false</c> to stop it.</param>
		void EnableMovementCapture(bool enable);

		/// <summary>
		/// Closes the app or a specific app with the given appPlatformName.
		/// </summary>
		/// <param name="appPlatformName">Platform name of app to close or empty</param>
		void CloseApplication(string appPlatformName);

		/// <summary>
		/// Occurs when a report was logger and bubbled up from device to client.
		/// </summary>
		event EventHandler<FailureEventArgs> FailureEvent;

		/// <summary>
		/// Occurs when device status has changed.
		/// </summary>
		event EventHandler<EventArgs> StatusChangedEvent;

		/// <summary>
		/// Occurs when the radio connection to the device was lost.
		/// </summary>
		event EventHandler<EventArgs> ConnectionLostEvent;

		/// <summary>
		/// Gets the running app.
		/// </summary>
		AppInformation RunningApp { get; }

		/// <summary>
		/// Starts the application with given platform application name on the mobile device.
		/// </summary>
		/// <param name="platformAppName">The app platform name.</param>
		/// <param name="resetInitialState">Determines if initial state should be resetted (i.e. clear cache/database, reset user input...)</param>
		void StartApplication(string platformAppName, bool resetInitialState = true);

		void StartApplication(string platformAppName, bool resetInitialState = true, string url = "");

		/// <summary>
		/// Starts the application with given app information on the mobile device.
		/// </summary>
		/// <param name="appInfo">The app information.</param>
		/// <param name="resetInitialState">Determines if initial state should be resetted (i.e. clear cache/database, reset user input...)</param>
		void StartApplication(AppInformation appInfo, bool resetInitialState = true, string url = "");

		/// <summary>
		/// Disconnects from the device and disables it to prevent automatic reconnect attempt.
		/// </summary>
		void DisconnectAndDisable();

		/// <summary>
		/// Disconnects from the device and continue with <see cref="DisconnectAsyncCompletedEvent"/>.
		/// </summary>
		void DisconnectAsync();

		/// <summary>
		/// Abort connecting to the remote target.
		/// </summary>
		void AbortConnect();

		/// <summary>
		/// Occurs when an action to disconnect
		/// and disable the device completed (<see cref="DisconnectAsync"/>).
		/// </summary>
		event EventHandler<AsyncCompletedEventArgs> DisconnectAsyncCompletedEvent;

		void AppStatusChanged(string appName, int port, string newState);
		void Connect();
		void ConnectAsync();

		/// <summary>
		/// Occurs when a remote recording event was triggered.
		/// </summary>
		event EventHandler<RemoteRecordEventArgs> RecordItemEvent;

		/// <summary>
		/// Gets the element info.
		/// </summary>
		/// <returns>The element info.</returns>
		ElementInfo GetElementInfo();

		/// <summary>Refreshes the list of compatibility apps.</summary>
		/// <param name="NotFetchStartableApp">If NotFetchStartableApp = false and Device is android, it will fetch the list of startable apps</param>
		ICollection<AppInformation> RefreshRanorexCompatibleApps(bool NotFetchStartableApp = true);

		/// <summary>
		/// Retrieves current platform information from device. Use this method to get the most up to date
		/// data from a device, as <see cref="MobileDevice.PlatformInformation" /> might contain cached
		/// information.
		/// </summary>
		/// <returns>The live platform information.</returns>
		Platform RetrieveLivePlatformInformation();

		/// <summary>
		/// Gets the screenshot of the device.
		/// </summary>
		/// <returns>Screenshot of the device.</returns>
		Bitmap GetScreenshot();

		/// <summary>
		/// Deploys an application.
		/// </summary>
		/// <param name="binaryPackagePath">The binary package path. Platform architecture has to match the device architecture.</param>
		/// <param name="appId">The app id.</param>
		/// <param name="progressChanged">The progress changed callback delegate.</param>
		void DeployApplication(string binaryPackagePath, string appId, DeployProcessChangedDelegate progressChanged = null);

		/// <summary>
		/// Gets an UI element tree.
		/// </summary>
		/// <returns>UI elements.</returns>
		MobileFlavorElement GetUiTree();

		/// <summary>
		/// Gets the sms of the device.
		/// </summary>
		/// <returns>Sms of the device.</returns>
		Ranorex.Core.Remoting.Data.SmsCollection GetSms();

		/// <summary>
		/// Gets the phone calls of the device.
		/// </summary>
		/// <returns>Phone calls of the device.</returns>
		Ranorex.Core.Remoting.Data.PhoneCallCollection GetCalls();

		/// <summary>
		/// Gets the contacts of the device.
		/// </summary>
		/// <returns>Contacts of the device.</returns>
		Ranorex.Core.Remoting.Data.ContactCollection GetContacts();

		/// <summary>
		/// Reconnects from the device and continue with <see cref="ReconnectAsyncCompletedEvent"/>.
		/// </summary>
		void ReconnectAsync();

		/// <summary>
		/// Reconnects from the device and waits until it's connected.
		/// </summary>
		void Reconnect();

		/// <summary>
		/// Occurs when an action to reconnect completed (<see cref="ReconnectAsync"/>).
		/// </summary>
		event EventHandler<AsyncCompletedEventArgs> ReconnectAsyncCompletedEvent;

		/// <summary>
		/// Gets the number of connection attempts.
		/// </summary>
		/// <value>
		/// The connection attempts.
		/// </value>
		int InvalidConnectAttempts { get; }

		/// <summary>
		/// Mocks the GPS position of the physical device.
		/// </summary>
		/// <param name="lat">Latitude.</param>
		/// <param name="lon">Longitude.</param>
		void MockGps(double lat, double lon);

		/// <summary>
		/// Disables the mock GPS functionality.
		/// </summary>
		void MockGpsOff();

		/// <summary>
		/// Gets the device information.
		/// </summary>
		/// <returns>Device information.</returns>
		Ranorex.Core.Remoting.Data.DeviceInfo GetDeviceInfo();

		/// <summary>
		/// Sets the device orientation.
		/// </summary>
		/// <param name="orientation">Device orientation.</param>
		void SetDeviceOrientation(DeviceOrientation orientation);

		/// <summary>
		/// Enable or disable the wifi on the physical device for a certain time.
		/// </summary>
		/// <param name="enable">Enable wifi on mobile device.</param>
		/// <param name="forMilliseconds">Time in milliseconds to enable/disable wifi on mobile device.</param>
		void EnableWifi(bool enable, int forMilliseconds);

		/// <summary>
		/// Enable or disable the bluetooth connectivity on the physical device.
		/// </summary>
		/// <param name="enable">Enable bluetooth connectivity on mobile device.</param>
		void EnableBluetooth(bool enable);
	}
}
