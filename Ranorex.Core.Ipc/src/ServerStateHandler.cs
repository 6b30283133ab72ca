using System.Collections.Concurrent;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	/// The servers of the target process, one per client process id.
	/// </summary>
	internal static class ServerStateHandler
	{
		private static readonly ConcurrentDictionary<int, RemoteServer> servers = new ConcurrentDictionary<int, RemoteServer>();

		public static void Register(int remoteProcId, RemoteServer server)
		{
			if (servers.TryRemove(remoteProcId, out var old))
				old.Dispose();
			servers[remoteProcId] = server;
		}

		/// <summary>
		/// True if the client process is connected to a server of this process.
		/// </summary>
		public static bool IsAlive(int remoteProcId)
		{
			return FromProcessId(remoteProcId) != null;
		}

		public static RemoteServer FromProcessId(int remoteProcId)
		{
			if (!servers.TryGetValue(remoteProcId, out var server))
				return null;
			if (server.IsConnected)
				return server;
			servers.TryRemove(remoteProcId, out _);
			server.Dispose();
			return null;
		}
	}
}
