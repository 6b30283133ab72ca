using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Injection.Pipes;
using Ranorex.Core.Ipc;

namespace Ranorex.Plugin.ChromeIpc
{
	/// <summary>
	/// Implement the DOM interface from within the plugin.
	///
	/// All methods are forwarded to the registered implementation through the invoker control.
	/// </summary>
	public class ChromeDom : MarshalByRefObject, IDom, Ranorex.Core.IpcRemotingService.IPingable
	{
		public override object InitializeLifetimeService()
		{
			return null;
		}

		static IDom instance = null;
		static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public static void RegisterRemoting(IDom impl)
		{
			if(instance != null)
				return;

			instance = impl;

			try
			{
				invoker = new InvokerControl();
				IpcTransportSelector.RegisterServer<ChromeHostDom>("Ranorex_Chrome_Interface");
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("Failed to register IPC channel: " + ex);
				return;
			}
		}

		// After a connect to a browser process fails, further connect attempts are backed off
		// with a capped exponential delay based on the number of consecutive failures: a short
		// first back-off, then growing up to maxFailedConnectCooldownMs.
		private sealed class FailedConnectInfo
		{
			internal long LastFailureMs;
			internal int ConsecutiveFailures;
		}

		private const long baseFailedConnectCooldownMs = 3000;
		private const long maxFailedConnectCooldownMs = 300000; // max. 5 minutes
		private const int MaxTrackedProcesses = 256;
		private const int MaxConcurrentConnectThreads = 4;
		static readonly ConcurrentDictionary<int, FailedConnectInfo> failedConnects =
			new ConcurrentDictionary<int, FailedConnectInfo>();
		static readonly object domCacheLock = new object();
		static readonly System.Collections.Generic.Dictionary<int, IDom> connectedDoms =
			new System.Collections.Generic.Dictionary<int, IDom>();
		static readonly System.Collections.Generic.Dictionary<int, Task> connectTasks =
			new System.Collections.Generic.Dictionary<int, Task>();
		private static int activeConnectThreads;

		/// <summary>
		/// Current back-off window in milliseconds for a target that has failed
		/// <paramref name="consecutiveFailures"/> connect attempts in a row.
		/// The first failure (count = 1) gets the base back-off; each subsequent
		/// consecutive failure backs off twice as long,
		/// capped at <see cref="maxFailedConnectCooldownMs"/>.
		/// </summary>
		private static long ComputeFailedConnectCooldownMs(int consecutiveFailures)
		{
			if(consecutiveFailures <= 1)
				return baseFailedConnectCooldownMs;

			// Cap exponent well before overflow: baseFailedConnectCooldownMs << 30 already exceeds any plausible cap.
			int exponent = Math.Min(consecutiveFailures - 1, 30);
			return Math.Min(baseFailedConnectCooldownMs * (1L << exponent), maxFailedConnectCooldownMs);
		}

		// Milliseconds derived from the high-resolution timestamp counter.
		private static long NowMs()
		{
			return Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000);
		}

		public static IDom GetChromeClientInterface(int browserProcessId)
		{
			// Fast path: still connected.
			lock(domCacheLock)
			{
				if(connectedDoms.TryGetValue(browserProcessId, out var cached))
					return cached;
			}

			long nowMs = NowMs();
			if(failedConnects.TryGetValue(browserProcessId, out var info))
			{
				long lastFailureMs = Interlocked.Read(ref info.LastFailureMs);
				long cooldownMs = ComputeFailedConnectCooldownMs(info.ConsecutiveFailures);
				if(nowMs - lastFailureMs < cooldownMs)
				{
					throw new PipeTransportException(
						$"Skipping Chrome IPC connect for process {browserProcessId}: {info.ConsecutiveFailures} consecutive failure(s), last {(nowMs - lastFailureMs) / 1000.0:F1}s " +
						$"ago, still within the {cooldownMs / 1000.0:F0}s back-off.", null);
				}
			}

			// Not connected, not in back-off: start (at most) one background connect per process
			// and return immediately. The first calls fail with PipeTransportException until
			// the connection is established.
			lock(domCacheLock)
			{
				if(!connectTasks.TryGetValue(browserProcessId, out var existingTask) || existingTask.IsCompleted)
				{
					// Do not start unbounded background connect threads.
					// The caller retries on subsequent calls, by which time the cap likely cleared.
					if(Volatile.Read(ref activeConnectThreads) >= MaxConcurrentConnectThreads)
					{
						throw new PipeTransportException(
							$"Chrome IPC connect for process {browserProcessId} deferred: already at the {MaxConcurrentConnectThreads}-concurrent-connect cap. Retrying on a later call.", null);
					}

					TrimTrackedProcessesIfNeeded_NoLock();

					Interlocked.Increment(ref activeConnectThreads);

					// LongRunning here: a dedicated background thread for the blocking connect.
					// See ConnectChrome.
					connectTasks[browserProcessId] = Task.Factory.StartNew(
						() => ConnectChrome(browserProcessId),
						CancellationToken.None,
						TaskCreationOptions.LongRunning,
						TaskScheduler.Default);
				}
			}

			throw new PipeTransportException(
				$"Chrome IPC for process {browserProcessId} is connecting in the background; not ready " +
				"for this call.", null);
		}

		/// <summary>
		/// Blocking IPC connect + plugin-connection signaling, meant to run on a background
		/// thread (see <see cref="GetChromeClientInterface"/>) so that the calling thread
		/// is not blocked while the connection is established.
		/// </summary>
		private static void ConnectChrome(int browserProcessId)
		{
			var swConnect = Stopwatch.StartNew();
			try
			{
				var channelName = $"Ranorex_Chrome_Interface_{browserProcessId}";
				var domClassName = typeof(ChromeHostDom).Name;

				var chrome = IpcTransportSelector.Connect<IDom>(channelName, domClassName);
				swConnect.Stop();

				lock(domCacheLock)
					connectedDoms[browserProcessId] = chrome;
				PluginConnectionSignal.NotifyConnected(browserProcessId);

				failedConnects.TryRemove(browserProcessId, out _);
				logger.Debug($"[ChromeConnectTiming] pid={browserProcessId} connected in {swConnect.ElapsedMilliseconds}ms (dedicated thread, off UI).");
			}
			catch(Exception ex)
			{
				// Record the failure and extend (or start) the back-off
				swConnect.Stop();
				var info = failedConnects.AddOrUpdate(browserProcessId,
					_ => new FailedConnectInfo { LastFailureMs = NowMs(), ConsecutiveFailures = 1 },
					(_, existing) =>
					{
						Interlocked.Exchange(ref existing.LastFailureMs, NowMs());
						existing.ConsecutiveFailures++;
						return existing;
					});
				var cooldownMs = ComputeFailedConnectCooldownMs(info.ConsecutiveFailures);
				logger.Debug($"[ChromeConnectTiming] pid={browserProcessId} connect FAILED after {swConnect.ElapsedMilliseconds}ms (dedicated thread, off UI): {ex.GetType().Name}. Consecutive failures={info.ConsecutiveFailures}, next probe backed off {cooldownMs / 1000.0:F0}s.");
				throw;
			}
			finally
			{
				Interlocked.Decrement(ref activeConnectThreads);
			}
		}

		/// <summary>
		/// Drop a disposed channel's cached connection so <see cref="GetChromeClientInterface"/> can reconnect.
		/// </summary>
		internal static void InvalidateChromeClientInterface(int browserProcessId)
		{
			lock(domCacheLock)
				connectedDoms.Remove(browserProcessId);
		}

		private static void TrimTrackedProcessesIfNeeded_NoLock()
		{
			// Bound memory growth by capping the total number of tracked target
			// processes, using simple full clears.
			if(connectedDoms.Count + connectTasks.Count <= MaxTrackedProcesses) return;

			connectedDoms.Clear();
			connectTasks.Clear();
			failedConnects.Clear();
		}

		#region Interface-proxies

		// Calls are marshalled through the InvokerControl to the registered implementation.

		static InvokerControl invoker;

		public List<TabWindowInfo> GetAllWindows()
		{
			return (List<TabWindowInfo>)invoker.CallMethod(delegate
			{
				return instance.GetAllWindows();
		  	});
		}
		public TabWindowInfo GetTabInfo(int wndId, int tabId)
		{
			return (TabWindowInfo)invoker.CallMethod(delegate(object[] args)
			{
				return instance.GetTabInfo((int)args[0], (int)args[1]);
			}, wndId, tabId);
		}
		public void SelectTab(int wndId, int tabId)
		{
			invoker.CallMethod(delegate(object[] args)
			{
				instance.SelectTab((int)args[0], (int)args[1]);
				return null;
			}, wndId, tabId);
		}
		public void CloseTab(int wndId, int tabId)
		{
			invoker.CallMethod(delegate (object[] args)
			{
				instance.CloseTab((int)args[0], (int)args[1]);
				return null;
			}, wndId, tabId);
		}
		public bool SetDocumentValue(int wndId, int tabId, string name, string value)
		{
			return (bool)invoker.CallMethod(delegate(object[] args)
			{
				return instance.SetDocumentValue((int)args[0], (int)args[1], (string)args[2], (string)args[3]);
			}, wndId, tabId, name, value);
		}
		public List<NpPtr> GetDocumentChildren(int wndId, int tabId, long frameId)
		{
			return (List<NpPtr>)invoker.CallMethod(delegate (object[] args)
			{
				return instance.GetDocumentChildren((int)args[0], (int)args[1], (long)args[2]);
			}, wndId, tabId, frameId);
		}
		public string GetElementValue(NpPtr elemId, string name)
		{
			return (string)invoker.CallMethod(delegate(object[] args)
			{
				return instance.GetElementValue((NpPtr)args[0], (string)args[1]);
			}, elemId, name);
		}
		public void SetElementValue(int wndId, int tabId, NpPtr elemId, string name, string value)
		{
			invoker.CallMethod(delegate(object[] args)
			{
				instance.SetElementValue((int)args[4], (int)args[0], (NpPtr)args[1], (string)args[2], (string)args[3]);
				return null;
			}, tabId, elemId, name, value, wndId);
		}
		public List<NpChildRef> GetElementChildren(NpPtr elemId)
		{
			return (List<NpChildRef>)invoker.CallMethod(delegate (object[] args)
			{
				return instance.GetElementChildren((NpPtr)args[0]);
			}, elemId);
		}
		public List<NpPtr> GetFrameElementChildren(NpPtr elemId)
		{
			return (List<NpPtr>)invoker.CallMethod(delegate (object[] args)
			{
				return instance.GetFrameElementChildren((NpPtr)args[0]);
			}, elemId);
		}
		public List<NpPtr> GetElementFromPoint(int wndId, int tabId, NpPtr frameElemId, int x, int y)
		{
			return (List<NpPtr>)invoker.CallMethod(delegate (object[] args)
			{
				return instance.GetElementFromPoint((int)args[4], (int)args[0], (NpPtr)args[1], (int)args[2], (int)args[3]);
			}, tabId, frameElemId, x, y, wndId);
		}
		public List<NpPtr> GetElementFromUid(int wndId, int tabId, NpPtr frameElemId, string uidValue)
		{
			return (List<NpPtr>)invoker.CallMethod(delegate (object[] args)
			{
				return instance.GetElementFromUid((int)args[0], (int)args[1], (NpPtr)args[2], (string)args[3]);
			}, wndId, tabId, frameElemId, uidValue);
		}
		public FromPathResult GetElementFromPath(int wndId, int tabId, NpPtr frameElemId, string rxPath, bool findSingle)
		{
			return (FromPathResult)invoker.CallMethod(delegate (object[] args)
			{
				return instance.GetElementFromPath((int)args[0], (int)args[1], (NpPtr)args[2], (string)args[3], (bool)args[4]);
			}, wndId, tabId, frameElemId, rxPath, findSingle);
		}
		public string GetElementStyle(int wndId, int tabId, long frameId, NpPtr elemId, string name)
		{
			return (string)invoker.CallMethod(delegate (object[] args)
			{
				return instance.GetElementStyle((int)args[3], (int)args[0], (long)args[4], (NpPtr)args[1], (string)args[2]);
			}, tabId, elemId, name, wndId, frameId);
		}
		public bool SetElementStyle(int wndId, int tabId, NpPtr elemId, string name, string value)
		{
			return (bool)invoker.CallMethod(delegate (object[] args)
			{
				return instance.SetElementStyle((int)args[4], (int)args[0], (NpPtr)args[1], (string)args[2], (string)args[3]);
			}, tabId, elemId, name, value, wndId);
		}
		public NpPtr GetImageElementFromImageMap(int wndId, int tabId, NpPtr elemId)
		{
			return (NpPtr)invoker.CallMethod(delegate(object[] args)
			{
				return instance.GetImageElementFromImageMap((int)args[2], (int)args[0], (NpPtr)args[1]);
			}, tabId, elemId, wndId);
		}
		public string InvokeFlashCallFunction(NpPtr elemId, string data)
		{
			return (string)invoker.CallMethod(delegate(object[] args)
			{
				return instance.InvokeFlashCallFunction((NpPtr)args[0], (string)args[1]);
			}, elemId, data);
		}
		public bool PerformClick(int wndId, int tabId, NpPtr elemId, int x, int y)
		{
			return (bool)invoker.CallMethod(delegate(object[] args)
			{
				return instance.PerformClick((int)args[4], (int)args[0], (NpPtr)args[1], (int)args[2], (int)args[3]);
			}, tabId, elemId, x, y, wndId);
		}

		public string ExecuteScript(int wndId, int tabId, long frameId, NpPtr elemId, string methodName, params string[] args)
		{
			return (string)invoker.CallMethod(delegate (object[] a)
			{
				return instance.ExecuteScript((int)a[0], (int)a[1], (long)a[4], (NpPtr)a[2], (string)a[3], (string[])a[5]);
			}, wndId, tabId, elemId, methodName, frameId, args);
		}

		/// <summary>
		/// Ping used to check that the remote object is reachable.
		/// </summary>
		public void Ping()
		{
		}

		public long GetFrameElementFrameId(NpPtr elemId)
		{
			return (long)invoker.CallMethod(delegate (object[] args)
			{
				return instance.GetFrameElementFrameId((NpPtr)args[0]);
			}, elemId);

		}

		public string Reflect(string type, int wndId, int tabId, string value)
		{
			return (string)invoker.CallMethod(delegate(object[] args)
			{
				return instance.Reflect((string)args[0],(int)args[1],(int)args[2], (string)args[3]);
			}, type, wndId, tabId, value);
		}

		public string GetDocumentRect(int wndId, int tabId, long frameId)
		{
			throw new NotSupportedException();
		}

		#endregion

	}
}
