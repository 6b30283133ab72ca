namespace Ranorex.Core.Remoting
{
	/// <summary>Channel state</summary>
	public enum ChannelState
	{
		/// <summary>unknown state</summary>
		Unknown,
		/// <summary>connection aborted</summary>
		Aborted,
		/// <summary>connection closed</summary>
		Closed,
		/// <summary>error while setting up connection</summary>
		Error,
		/// <summary>connection initialized</summary>
		Initialized,
		/// <summary>connecting to remote host</summary>
		Connecting,
		/// <summary>device connected</summary>
		DeviceConnected,
		/// <summary>application connected</summary>
		AppConnected,
		/// <summary>connection established</summary>
		Connected = 7,
		Dead = Closed,
		ConnectFailed = Error,
		ChannelConnected = DeviceConnected,
		ConnectionEstablished = AppConnected,
		DisconnectableFromDevice = DeviceConnected,
		DisconnectableFromApp = AppConnected,
		ReadyForRecording = AppConnected
	}
}
