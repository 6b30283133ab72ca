using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Ranorex.Core;
using Ranorex.Common.Types;
using Ranorex.Core.Ipc;
using Ranorex.Plugin.Wpf.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The WPF.Core flavor: elements of WPF applications, reached through the automation service that runs inside them.
	/// </summary>
	public sealed class WpfCoreFlavor : Flavor
	{
		private static readonly NLog.Logger log = LoggerFactory.Get();

		/// <summary>
		/// Window class prefix of the top-level windows that WPF creates.
		/// </summary>
		internal const string WpfWindowClassPrefix = "HwndWrapper[";

		/// <summary>
		/// The assembly with the automation service that the target process loads.
		/// </summary>
		internal const string AutomationAssemblyName = "Ranorex.Plugin.Wpf.Core.Automation.dll";

		private static readonly TechnologyLimitation.Builder notReachableLimitation = TechnologyLimitation.Build("WPF.Core not reachable",
			"WPF", "The WPF automation service of the application could not be reached.");

		private readonly Dictionary<int, WpfAutomationWrapper> automations = new Dictionary<int, WpfAutomationWrapper>();
		private readonly Dictionary<int, RemoteClient<IProxyCommunication>> clients = new Dictionary<int, RemoteClient<IProxyCommunication>>();

		internal WpfCoreFlavor()
			: base(WpfCoreConstants.FlavorDisplayName, "The flavor of WPF elements, served by the automation service inside the WPF application.")
		{
		}

		/// <summary>
		/// Whether the window may belong to a WPF application that the flavor serves.
		/// </summary>
		internal static bool IsWpfCandidate(Win32FlavorElement candidate)
		{
			if (candidate == null || candidate.Handle == IntPtr.Zero || candidate.ProcessId == 0)
				return false;
			if (!Win32FlavorElement.IsValidInternal(candidate.Handle))
				return false;
			string className = candidate.ClassName;
			if (className == null || !className.StartsWith(WpfWindowClassPrefix, StringComparison.Ordinal))
				return false;
			string[] ignored = WpfCoreConfiguration.DisableWpfNativeForProcesses ?? Array.Empty<string>();
			return !ignored.Contains(candidate.ProcessName, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Gets the automation service of the WPF process: connects to the process's channel, has it create the service
		/// and keeps it for later calls. An error carries the limitation to show on the window.
		/// </summary>
		internal Res<WpfAutomationWrapper, TechnologyLimitation> TryGetAutomationInterface(IntPtr hwnd, int processId, string processName)
		{
			lock (automations)
			{
				if (automations.TryGetValue(processId, out var known))
				{
					if (IsResponding(known)) return Res<TechnologyLimitation>.Ok(known);
					automations.Remove(processId);
					DropClient(processId);
				}

				try
				{
					if (!clients.TryGetValue(processId, out var client))
					{
						client = new RemoteClient<IProxyCommunication>(processId, !WpfCoreConfiguration.UseLegacySerialization, WpfCoreConfiguration.EnableTracing);
						clients[processId] = client;
					}

					string automationPath = Path.Combine(Path.GetDirectoryName(typeof(WpfCoreFlavor).Assembly.Location), AutomationAssemblyName);
					bool registered = client.Connect().RegisterAutomationAsync(new[] { typeof(IWpfAutomation).Assembly.Location, automationPath },
						typeof(IWpfAutomation).FullName, Process.GetCurrentProcess().Id).Result;
					if (!registered)
						return Res<WpfAutomationWrapper>.Err(notReachableLimitation.ProcessInfo(processName, processId).Create());

					var wrapper = new WpfAutomationWrapper(client.CreateInstanceAndUnwrap<IWpfAutomation>());
					automations[processId] = wrapper;
					return Res<TechnologyLimitation>.Ok(wrapper);
				}
				catch (Exception ex) when (ex is TimeoutException || ex is IOException || ex is AggregateException || ex is PlatformNotSupportedException || ex is UnauthorizedAccessException)
				{
					log.Debug("No WPF automation in process '{0}' ({1}): {2}", processName, processId, ex.Message);
					DropClient(processId);
					return Res<WpfAutomationWrapper>.Err(notReachableLimitation.ProcessInfo(processName, processId).Create());
				}
			}
		}

		private static bool IsResponding(WpfAutomationWrapper wrapper)
		{
			try
			{
				return wrapper.Wpf is Ranorex.Plugin.Wpf.Core.IPingable pingable ? pingable.Ping().Result : wrapper.Wpf.GetFrameworkVersion().Result.IsOk;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void DropClient(int processId)
		{
			if (clients.TryGetValue(processId, out var client))
			{
				client.Dispose();
				clients.Remove(processId);
			}
		}
	}
}
