using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.Data;
using Ranorex.Plugin.Mobile.Device.Channels;
using Ranorex.Plugin.Mobile.JalvaLor;
using Ranorex.Plugin.Mobile.JalvaLor.Elements;

namespace Ranorex.Plugin.Mobile.Device
{
	/// <summary>
	/// Channel carries device-level calls such as app lists and starts. AppChannel carries element
	/// calls into the connected app.
	/// </summary>
	interface IMobileDevice: IRemoteEndpoint, ITechnologyLimitationSource, IScreenshotSource
	{
		Channels.IDeviceLogicChannel Channel { get; }
		IAppLogicChannel AppChannel { get; }

		string DeviceId { get; }
		string DeviceName { get; }
		string DeviceManufacturer { get; }
		string DevicePlattform { get; }
		string DisplayName { get; }
		Platform PlatformInformation { get; }
		string ErrorReason { get; }
		RemotePlatform Platform { get; }

		int InvalidConnectAttempts { get; }

		MobileDeviceFlavorElement FlavorElement { get; set; }

		void CloseApplication( string appPlatformName );
		void Connect();
		void AppStatusChanged( string appName, int port, string status );
		void ConnectAsync();
		void DisconnectAsync();
		event EventHandler<Channels.FailureEventArgs> FailureEvent;
		event EventHandler<AsyncCompletedEventArgs> DisconnectAsyncCompletedEvent;
		event EventHandler<AsyncCompletedEventArgs> ReconnectAsyncCompletedEvent;

		MobileAppFlavorElement GetAppFlavorElement();
		IList<MobileFlavorElement> GetChildren();
		IList<MobileFlavorElement> GetChildren( IElementWithId element );
		void SetDeviceOrientation( DeviceOrientation orientation );
		MobileFlavorElement GetUiTree();

		/// <summary>
		/// Gets the current phone calls
		/// </summary>
		PhoneCallCollection GetCalls();
		SmsCollection GetSms();
		ContactCollection GetContacts();

		/// <summary>
		/// The duration is given in milliseconds.
		/// </summary>
		void EnableWifi( bool enable, int forMilliseconds );
		void EnableBluetooth( bool enable );
		void MockGps( double lat, double lon );
		void MockGpsOff();

		IDisposable SetTemporaryOverrideTree( MobileFlavorElement uiElement );

		/// <summary>
		/// Redeclared so that implementers must provide their own text.
		/// </summary>
		string ToString();
	}
}
