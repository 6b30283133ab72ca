using System;
using NLog;
using Ranorex.Core;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Plugin.CefHost;

namespace Ranorex.Plugin {
    /// <summary>
    /// The CEF window rules' access to the DOM service of a process and their limitations.
    /// </summary>
    internal static class CefUtil {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        internal static bool CefPluginEnabled => FeatureFlags.CefPlugin && CefWebFlavor.Instance.Enabled;

        internal static TechnologyLimitation.Builder BuildLimitation(string id, string message) {
            return TechnologyLimitation.Build("cef-" + id, "CEF", message);
        }

        /// <summary>
        /// Returns the DOM service of the process that owns the window, with its debugger client
        /// started, or null when the window belongs to no process. A debugger client that could not
        /// start is reported by the service's client states.
        /// </summary>
        internal static ICefDom TryGetProxyAndStartDebuggerClient(GlueRuleExecutionState state, IntPtr hwnd) {
            if (hwnd == IntPtr.Zero) {
                return null;
            }

            Win32.GetWindowThreadProcessId(hwnd, out var processId);
            if (processId == 0) {
                return null;
            }

            var proxy = CefHost.CefHost.GetCefClientInterfaceFromLocalCache(processId);
            var started = proxy.StartDebuggerClient();
            if (started.IsError) {
                logger.Debug($"Debugger client for process {processId} not started: {started.Error.Value.Message}");
            }

            return proxy;
        }
    }
}
