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
		  USB = 1,
			/// <summary>
			/// A connection over local WLAN
			/// </summary>
		  WLAN = 2,
			/// <summary>
			/// Mobile service emulator
			/// </summary>
		  Emulator = 3
		}
}
