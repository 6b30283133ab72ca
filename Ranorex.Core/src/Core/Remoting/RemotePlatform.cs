using System;

namespace Ranorex.Core.Remoting
{
	/// <summary>
	/// Platform that a remote device is using
	/// </summary>
	[Flags]
	public enum RemotePlatform
  {
    /// <summary>
    /// Unknown (name means nothing)
    /// </summary>
    Unknown = 0,
    /// <summary>
    /// Any platform supported by Ranorex
    /// </summary>
    Any = 0x0FFFFFFF,
    /// <summary>
    /// Android (Google) OS
    /// </summary>
    Android = 0x00000001,
		/// <summary>
		/// iOS (Apple) OS
		/// </summary>
		Ios = 0x00000002,
		/// <summary>
		/// Windows, the host that runs the mobile tools
		/// </summary>
		Windows = 0x00000004
  }
}
