namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// Shared constants for the named-pipe communication channel.
	/// </summary>
	public static class ChannelSettings
	{
		/// <summary>
		/// The timeout (in milliseconds) to wait for a pipe connection.
		/// </summary>
		internal static readonly int TimeoutInMilliseconds = 5000;

		/// <summary>
		/// Computes the named-pipe name for a given process id.
		/// </summary>
		public static string GetChannelName(int processID)
		{
			return string.Format("rxcore_ipcchannel_{0}", processID);
		}
	}
}
