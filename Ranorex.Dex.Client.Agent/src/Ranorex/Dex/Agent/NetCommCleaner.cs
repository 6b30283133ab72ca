namespace Ranorex.Dex.Agent
{
	/// <summary>
	/// Cleans up the state of the network library between start and exit of the program. The
	/// wired network module (ASP.NET Core server, UDP discovery) keeps no such state, so there is
	/// nothing to do here; the agent's endpoint is closed when the main page is disposed.
	/// </summary>
	internal static class NetCommCleaner
	{
		public static void Start()
		{
		}

		public static void Stop()
		{
		}
	}
}
