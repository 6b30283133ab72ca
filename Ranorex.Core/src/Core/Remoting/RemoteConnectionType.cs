namespace Ranorex.Core.Remoting
{
		/// <summary>
		/// Types of connections that are supported.
		/// </summary>
			public enum RemoteConnectionType
		{
			/// <summary>
			/// Default connection type. Preferrably this is detected using the Discoverinfo. Search for the type you expect you are running, connection type will override the connection string in most cases.
			/// </summary>
		  Default = 0,
			/// <summary>
			/// A connection over USB
			/// </summary>
		  Usb = 1,
			/// <summary>
			/// A connection over local WLAN
			/// </summary>
		  WiFi = 2,
			/// <summary>
			/// Mobile service emulator
			/// </summary>
		  Emulator = 3,
			/// <summary>
			/// A connection to an endpoint given by its network address
			/// </summary>
		  Tcp = 4,
			/// <summary>
			/// A connection over USB to a device that runs the automation service without an instrumented app
			/// </summary>
		  UsbRanorexScripting = 5,
			/// <summary>
			/// A connection over local WLAN that switches to USB where the device is attached
			/// </summary>
		  WiFiWithUsbSwitch = 6,
			/// <summary>
			/// A device whose app is driven by touch input only
			/// </summary>
		  Touch = 7,
			/// <summary>
			/// A device found on the network by discovery (same as WiFi)
			/// </summary>
		  Network = WiFi,
			/// <summary>
			/// Same as WiFi
			/// </summary>
		  Wifi = WiFi
		}
}
