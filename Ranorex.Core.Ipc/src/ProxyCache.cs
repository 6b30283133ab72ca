/*
 * Keeps one shared RemoteClient per target process id plus the proxies created through it.
 * CreateAndAddProxy reuses or opens the connection, has the remote side register type T, unwraps a
 * proxy and appends it. GetAliveProxyOrRemoveFromCache pings each cached proxy, tolerates a few
 * consecutive misses, evicts the rest, and disposes the connection once no proxy remains. Both
 * maps are guarded by _cacheLock, while pings and remote calls run outside it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using Ranorex.Core.Contracts;

namespace Ranorex.Core.Ipc
{
	/// <summary>
	///     Cache that holds client's remote process proxies (RemoteClients).
	///     And cache that holds active proxies.
	/// </summary>
	internal sealed class ProxyCache
	{
		readonly IDictionary<int, List<IPingable>> _Proxies = new ConcurrentDictionary<int, List<IPingable>>();
		/// <summary>
		/// Static and shared by every ProxyCache; it is a plain Dictionary, so it is only read or
		/// written inside _cacheLock.
		/// </summary>
		static readonly Dictionary<int, RemoteClient<IProxyCommunication>> _RemoteClientCache = new Dictionary<int, RemoteClient<IProxyCommunication>>();
		static readonly object _cacheLock = new object();

		// A proxy is evicted only after this many consecutive failed pings.
		private const int MaxConsecutivePingMisses = 3;
		private sealed class PingStrikeBox
		{
			internal int ConsecutiveMisses;
		}
		/// <summary>
		/// Counters are keyed by proxy identity; the weak table does not keep a proxy alive and
		/// drops its counter along with it.
		/// </summary>
		private static readonly ConditionalWeakTable<IPingable, PingStrikeBox> _pingStrikes = new ConditionalWeakTable<IPingable, PingStrikeBox>();

		// Diagnostics log; absorbed ping misses are only traced when RANOREX_PROXYCACHE_DIAG is set.
		private static readonly object _diagGate = new object();
		/// <summary>
		/// Null when the log folder could not be created; evictions and dropped clients are logged
		/// whenever it is set.
		/// </summary>
		private static readonly string _diagPath = BuildDiagPath();
		private static readonly bool _verboseDiag = !string.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("RANOREX_PROXYCACHE_DIAG"));

		private ProxyCache()
		{
		}

		private static ProxyCache _Instance;

		internal static ProxyCache Instance
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				return _Instance ?? (_Instance = new ProxyCache());
			}
		}

		internal T CreateAndAddProxy<T>(
			int processId,
			string[] assemblyPaths,
			bool useMessagePack,
			bool enableTracing) where T : class, IPingable
		{
			var remoteClient = GetRemoteClient<T>(processId, assemblyPaths, useMessagePack, enableTracing);
			if (remoteClient != null)
			{
				var proxy = remoteClient.CreateInstanceAndUnwrap<T>();
				return AddToCache(processId, proxy);
			}
			return null;
		}

		internal T GetAliveProxyOrRemoveFromCache<T>(int processId) where T : class, IPingable
		{
			return GetProxyInternal<T>(processId);
		}

		private static bool RegisterAutomationTarget<T>(string[] assemblyPaths, IProxyCommunication proxyCom) where T : class, IPingable
		{
			var registered = false;
			// Run blocks the calling thread until the async registration completes, so the result
			// can be returned synchronously.
			var jtf = new JoinableTaskFactory(new JoinableTaskContext());
			jtf.Run(async () =>
			{
				// On the other side, CommunicationProvider loads the assemblies, creates the
				// implementation of the interface named by T and attaches it to the server
				// registered for this process id, or returns false if none is.
				registered = await proxyCom.RegisterAutomationAsync(assemblyPaths, typeof(T).Name, Process.GetCurrentProcess().Id).ConfigureAwait(false);
			});
			return registered;
		}

		private RemoteClient<IProxyCommunication> GetRemoteClient<T>(int processId,
			string[] assemblyPaths,
			bool useMessagePack,
			bool enableTracing) where T : class, IPingable
		{
			RemoteClient<IProxyCommunication> tempRemote;
			lock (_cacheLock)
			{
				_RemoteClientCache.TryGetValue(processId, out tempRemote);
			}

			if (tempRemote != null)
			{
				// A cached connection is reused, but T is registered on it again on each call; on
				// failure the cached client is kept.
				if (!RegisterTypeOnClient<T>(tempRemote, assemblyPaths))
				{
					return null;
				}
				return tempRemote;
			}

			// Connect and registration run outside the lock, so two threads may build clients for
			// the same id; the second lock decides which one is kept.
			var newRemoteClient = new RemoteClient<IProxyCommunication>(processId, useMessagePack, enableTracing);
			var proxyCommunication = newRemoteClient.Connect();

			if (!RegisterAutomationTarget<T>(assemblyPaths, proxyCommunication))
			{
				newRemoteClient.Dispose();
				return null;
			}
			RemoteClient<IProxyCommunication> otherRemote;
			lock (_cacheLock)
			{
				if (!_RemoteClientCache.TryGetValue(processId, out otherRemote))
				{
					_RemoteClientCache[processId] = newRemoteClient;
					return newRemoteClient;
				}
			}
			// This thread lost the race, so its client is discarded and T is registered on the
			// winner instead.
			newRemoteClient.Dispose();
			if (!RegisterTypeOnClient<T>(otherRemote, assemblyPaths))
			{
				return null;
			}
			return otherRemote;
		}

		private static bool RegisterTypeOnClient<T>(RemoteClient<IProxyCommunication> client,
			string[] assemblyPaths) where T : class, IPingable
		{
			var proxyCommunication = client.Connect();
			return RegisterAutomationTarget<T>(assemblyPaths, proxyCommunication);
		}

		private T AddToCache<T>(int processId, T proxy) where T : class, IPingable
		{
			lock (_cacheLock)
			{
				if (!_Proxies.ContainsKey(processId))
				{
					_Proxies[processId] = new List<IPingable>();
				}
				_Proxies[processId].Add(proxy);
			}
			return proxy;
		}

		private T GetProxyInternal<T>(int processId) where T : class, IPingable
		{
			IPingable[] proxies;
			lock (_cacheLock)
			{
				// Snapshot under the lock so that the pings, which cross the pipe, run without
				// holding it.
				proxies = SaveGetProxies(processId).ToArray();
			}
			// Ends as the last proxy in list order that is a T and is either alive or still within
			// grace; null if none matches.
			var foundProxy = default(T);
			var badProxies = new List<IPingable>();
			foreach (var stubProxy in proxies)
			{
				if (stubProxy.IsAlive())
				{
					// consecutive-miss counter resets as soon as pipe probing succeeds again
					if (_pingStrikes.TryGetValue(stubProxy, out var strikes))
					{
						Interlocked.Exchange(ref strikes.ConsecutiveMisses, 0);
					}
					if (stubProxy is T typedProxy)
					{
						foundProxy = typedProxy;
					}
				}
				else
				{
					// Trace: two straight misses give counts 1 and 2 and the proxy is kept; a
					// third gives 3 and evicts it; any successful ping in between resets the count
					// to 0.
					var consecutiveMisses = Interlocked.Increment(ref _pingStrikes.GetValue(stubProxy, _ => new PingStrikeBox()).ConsecutiveMisses);
					if (consecutiveMisses >= MaxConsecutivePingMisses)
					{
						badProxies.Add(stubProxy);
						Diag($"pid={processId} proxy={ProxyLabel(stubProxy)} ping MISS {consecutiveMisses}/{MaxConsecutivePingMisses} -> EVICTING (grace exhausted).");
						continue;
					}
					if (_verboseDiag)
						Diag($"pid={processId} proxy={ProxyLabel(stubProxy)} ping MISS {consecutiveMisses}/{MaxConsecutivePingMisses} -> ABSORBED by grace (proxy kept, client NOT disposed).");
					// proxy still within grace window: keep it, hand back as usable if it matches
					if (stubProxy is T gracedProxy)
					{
						foundProxy = gracedProxy;
					}
				}
			}
			RemoteClient<IProxyCommunication> tempRemove = null;

			lock (_cacheLock)
			{
				if (_Proxies.TryGetValue(processId, out var proxyList))
				{
					// Filters the current list rather than the snapshot, so proxies added by other
					// threads in the meantime are kept.
					var liveProxies = proxyList.Except(badProxies).ToList();
					if (liveProxies.Count > 0)
					{
						_Proxies[processId] = liveProxies;
					}
					else
					{
						// With no proxy left, the connection leaves the cache too, so the next
						// CreateAndAddProxy opens a fresh one.
						_Proxies.Remove(processId);
						if (_RemoteClientCache.TryGetValue(processId, out tempRemove))
						{
							_RemoteClientCache.Remove(processId);
						}
					}
				}
			}
			if (tempRemove != null)
			{
				Diag($"pid={processId} DROPPING RemoteClient (no live proxies left after {badProxies.Count} eviction(s)); disposing + reconnect will follow.");
				tempRemove.Dispose();
			}
			return foundProxy;
		}

		private static string ProxyLabel(IPingable proxy) => proxy?.GetType().Name ?? "<null>";

		private static void Diag(string message)
		{
			var path = _diagPath;
			if (path == null) return;
			// Any exception while writing is swallowed, so logging failures do not reach the ping
			// path.
			try
			{
				var line = $"{System.DateTime.Now:HH:mm:ss.fff} pid={Process.GetCurrentProcess().Id} tid={Thread.CurrentThread.ManagedThreadId} | [ProxyCache] {message}";
				lock (_diagGate)
				{
					using (var fs = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
					using (var sw = new StreamWriter(fs))
						sw.WriteLine(line);
				}
			}
			catch { }
		}

		private static string BuildDiagPath()
		{
			try
			{
				var logDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Ranorex\\Logs");
				System.IO.Directory.CreateDirectory(logDir);
				return Path.Combine(logDir, "RxPipeDiag.log");
			}
			catch { return null; }
		}

		private IEnumerable<IPingable> SaveGetProxies(int processId)
		{
			// Called under _cacheLock; unknown ids and null entries give an empty array.
			if (!_Proxies.ContainsKey(processId))
			{
				return System.Array.Empty<IPingable>();
			}
			var proxies = _Proxies[processId];
			if (proxies == null)
			{
				return System.Array.Empty<IPingable>();
			}
			return proxies;
		}
	}
}
