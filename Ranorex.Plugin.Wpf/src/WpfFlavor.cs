using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Injection.Pipes;
using Ranorex.Plugin.Wpf.Common;

namespace Ranorex.Plugin
{
    /// <summary>
    /// The classic WPF flavor: elements of WPF applications, reached through the automation object that the
    /// application serves on its native pipe.
    /// </summary>
    public sealed class WpfFlavor : Flavor
    {
        private static readonly NLog.Logger log = LoggerFactory.Get();

        internal const string FlavorName = "wpf";

        /// <summary>
        /// Window class prefix of the top-level windows that WPF creates.
        /// </summary>
        internal const string WpfWindowClassPrefix = "HwndWrapper[";

        private const int ConnectTimeoutMs = 2000;

        private readonly Dictionary<int, WpfAutomationWrapper> automations = new Dictionary<int, WpfAutomationWrapper>();

        internal WpfFlavor()
            : base("WPF", "The flavor of WPF elements.")
        {
        }

        /// <summary>
        /// The name of the pipe object under which a WPF application serves its automation.
        /// </summary>
        internal static string GetInterfaceName(int processId)
        {
            return "Ranorex_Wpf_Interface_" + processId;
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
            string[] ignored = WpfConfiguration.DisableWpfNativeForProcesses ?? new string[0];
            return !ignored.Contains(candidate.ProcessName, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the automation of the WPF process, connecting once and keeping it while it answers; null when the
        /// process serves none.
        /// </summary>
        internal WpfAutomationWrapper TryGetAutomation(int processId)
        {
            lock (automations)
            {
                if (automations.TryGetValue(processId, out var known))
                {
                    try
                    {
                        known.Ping();
                        return known;
                    }
                    catch (Exception ex)
                    {
                        log.Debug("WPF automation of process {0} stopped answering: {1}", processId, ex.Message);
                        automations.Remove(processId);
                    }
                }

                IPipeBackedProxy backing = NativePipeObjectConnector.Connect(processId, GetInterfaceName(processId), ConnectTimeoutMs);
                if (backing == null)
                    return null;

                var wrapper = new WpfAutomationWrapper(Guid.Empty, PipeInterfaceProxy<IWpfAutomation>.Create(backing));
                automations[processId] = wrapper;
                return wrapper;
            }
        }
    }
}
