using System.Linq;
using NLog;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.WinApi;

namespace Ranorex.Plugin {
    /// <summary>
    /// Closes the TCP connections that other clients hold on a debug port, so that the CEF host's
    /// debugger client can connect; the result is reported as a limitation.
    /// </summary>
    internal sealed class TcpCloserTool {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly MIB_TCPROW_OWNER_PID[] connections;

        internal TcpCloserTool(MIB_TCPROW_OWNER_PID[] connections) {
            this.connections = connections;
        }

        /// <summary>
        /// Null when every connection was closed; otherwise the limitation that names the
        /// processes still holding the port.
        /// </summary>
        internal TechnologyLimitation TechnologyLimitation { get; private set; }

        internal void CloseTcpConnections() {
            var notClosed = connections
                .Where(c => !FeatureFlags.CefPluginTcpCloser || !NativeUtilityMethods.TryDeleteTcpEntry(c))
                .ToArray();

            foreach (var c in notClosed) {
                logger.Warn($"Debug port connection of process {c.ProcessName} ({c.owningPid}) to {c.RemoteAddresse}:{c.RemotePort} is open.");
            }

            TechnologyLimitation = notClosed.Length == 0
                ? null
                : CefUtil.BuildLimitation("chrome-debug-port-occupied", CoreResourcesLimitationWarnings.CEFPortLimitation)
                         .ProcessInfo(notClosed[0].ProcessName, notClosed[0].owningPid)
                         .Create();
        }
    }
}
