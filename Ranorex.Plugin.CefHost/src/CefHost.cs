/*
 * Lets one process publish a CEF DOM object over a named pipe and lets other processes reach it.
 * The target process calls RegisterRemoting, which sets the NLog threshold and, once per process,
 * registers a new CefDom under a name built from its own process ID. A client calls
 * GetCefClientInterfaceFromRemoting with that process ID, rebuilds the same name, connects, wraps
 * the connection in a typed IRemoteCefDom proxy and pings it before returning it. In-process
 * callers use GetCefClientInterfaceFromLocalCache instead. CefDom passes each call on to a
 * CefDomState held in its state field.
 */
namespace Ranorex.Plugin.CefHost {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using Core;
    using Core.Injection;
    using Core.Injection.Pipes;
    using static Ranorex.Core.IpcRemotingService;
    using Libs.WinApi;
    using NLog;
    using static Ranorex.Core.Util;

    /// <summary>
    ///     Interop interface for the CEF host.
    /// </summary>
    public static class CefHost {
        /// <summary>
        /// Connect timeout in milliseconds, passed to NativePipeObjectConnector.Connect.
        /// </summary>
        private const int ConnectTimeoutMs = 5000;

        /// <summary>
        ///     Used exclusively via remoting to set up starts up the communication between automation and CEF host.
        /// </summary>
        /// <param name="loglevel">Desired log verbosity of the current process.</param>
        /// <returns>Command has been successfully executed.</returns>
        public static bool RegisterRemoting(string loglevel) {
            // Delegates to the nested AutCefHost, whose static constructor sets up logging the
            // first time any of its members is used.
            return AutCefHost.RegisterRemoting(loglevel);
        }

        /// <summary>
        ///     Returns the CEF DOM remoting client interface: cross-process remoting usage only.
        /// </summary>
        /// <param name="pid">Target process ID.</param>
        /// <returns>Instance object.</returns>
        public static IRemoteCefDom GetCefClientInterfaceFromRemoting(int pid) {
            // Must match the name registered on the target side, which is built from the same
            // prefix and the process ID; for pid 4242 both give "Ranorex_Cef_Interface_4242".
            var name = $"Ranorex_Cef_Interface_{pid}";
            var pipeBackedProxy = NativePipeObjectConnector.Connect(pid, name, ConnectTimeoutMs);

            // A null connection becomes an exception naming both the pid and the pipe name, so the
            // caller never receives a null proxy.
            if (pipeBackedProxy == null) {
                throw new InvalidOperationException(
                    $"Could not connect to CefDom in process {pid} ('{name}').");
            }

            // Wraps the untyped pipe connection so callers can use IRemoteCefDom members directly.
            var cefDomRpc = PipeInterfaceProxy<IRemoteCefDom>.Create(pipeBackedProxy);

            // CefDom's own Ping does nothing, so this call only makes one round trip over the pipe
            // before the proxy is handed out.
            cefDomRpc.Ping();

            return cefDomRpc;
        }

        /// <summary>
        ///     Returns the CEF DOM client interface from the local cache.
        /// </summary>
        /// <param name="pid">Target process ID.</param>
        /// <returns>Instance object.</returns>
        public static ICefDom GetCefClientInterfaceFromLocalCache(int pid) {
            // Local lookup keyed by process ID; no pipe or ping is involved on this path.
            return LocalCefDomCache.Instance.GetOrAddDom(pid);
        }

        /// <summary>
        /// Holds the per-process registration state behind CefHost.RegisterRemoting.
        /// </summary>
        private static class AutCefHost {
            private static readonly Logger log;
            private static bool ipcRegistered;

            static AutCefHost() {
                // The log file target is configured before the logger is fetched so that the
                // logger picks up this configuration.
                LoggerFactory.EnsureRanorexLogFileTargetConfigured(new LoggerFactory.Options {
                    DefaultLogLevel = LogLevel.Trace
                });
                log = LoggerFactory.Get();

                ipcRegistered = false;
            }

            public static bool RegisterRemoting(string loglevel) {
                // Runs on every call, including repeat calls after a successful registration, so
                // the threshold can be changed later. It sits outside the try, so an exception
                // from parsing loglevel reaches the caller instead of turning into false.
                LogManager.GlobalThreshold = LogLevel.FromString(loglevel);
                log.Debug("Start IPC registration...");

                // A repeat call reports success without registering a second CefDom under the same
                // name.
                if (ipcRegistered) {
                    return true;
                }

                try {
                    // Uses the current process ID so that the name lines up with the one a client
                    // builds from the target pid.
                    var cefDomName = $"Ranorex_Cef_Interface_{Process.GetCurrentProcess().Id}";
                    // Registers a CefDom built with the parameterless constructor, so its state is
                    // created without a target process ID.
                    DotNetThingySingletonReference.RegisterNamedObject(cefDomName, new CefDom());

                    // The flag is set only after registration returned, so a failed attempt leaves
                    // it false and a later call tries again.
                    ipcRegistered = true;
                    log.Info("IPC channel '" + cefDomName + "' registered");
                    return true;
                }
                catch (Exception e) {
                    // Any registration failure is logged with the full exception and reported to
                    // the caller as false.
                    log.Warn($"Failed to set up IPC remoting: {e}");
                    return false;
                }
            }
        }
    }

    /// <summary>
    ///     RPC wrapper for the CEF DOM interface.
    /// </summary>
    public sealed class CefDom : MarshalByRefObject, IRemoteCefDom, ICefDom, ICefDomInternal, IPingable {
        /// <summary>
        /// Every member below forwards to this object. Both constructors overwrite the instance
        /// created by the initializer: one with another default CefDomState, the other with one
        /// built from targetProcessId.
        /// </summary>
        private readonly ICefDom state = new CefDomState();

        /// <summary>
        ///     Initializes a new instance of the <see cref="CefDom" /> class.
        /// </summary>
        public CefDom() {
            this.state = new CefDomState();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="CefDom" /> class.
        /// </summary>
        /// <param name="targetProcessId">Target process ID.</param>
        public CefDom(int targetProcessId) {
            this.state = new CefDomState(targetProcessId);
        }

        /// <inheritdoc />
        public override object InitializeLifetimeService() {
            // Under .NET remoting a null lease means the object has no lifetime limit, so the
            // registered instance stays reachable for as long as the process runs.
            return null;
        }

        /// <summary>
        /// Has an empty body; it only gives remote callers something cheap to invoke to check that
        /// the connection works.
        /// </summary>
        void IPingable.Ping() {
        }

        /// <summary>
        /// Like the other members, it returns CefResult values. Failures are carried in
        /// CefResult.Error, which makes IsError true and leaves Success at its default.
        /// </summary>
        public IEnumerable<CefResult<DebuggerClientState>> DebuggerClientStates() {
            return this.state.DebuggerClientStates();
        }

        public CefResult<DebuggerClientState> DebuggerClientState(string tabId) {
            return this.state.DebuggerClientState(tabId);
        }

        /// <inheritdoc />
        public CefResult<CefUnit> StartDebuggerClient() {
            return this.state.StartDebuggerClient();
        }

        /// <inheritdoc />
        public CefResult<CefTabWindowInfo[]> GetAllTabs(ReplaceWindowInfo[] replaceWindowInfos) {
            // The replaceWindowInfos argument is passed through unchanged; how it affects the
            // returned tabs is decided by CefDomState.
            return this.state.GetAllTabs(replaceWindowInfos);
        }

        /// <inheritdoc />
        public CefResult<CefTabWindowInfo> GetTabInfo(string tabId) {
            return this.state.GetTabInfo(tabId);
        }

        /// <inheritdoc />
        public CefResult<CefNodeRef[]> GetDocumentChildren(string tabId) {
            return this.state.GetDocumentChildren(tabId);
        }

        /// <inheritdoc />
        public CefResult<float> GetDocumentZoom(string tabId) {
            return this.state.GetDocumentZoom(tabId);
        }

        /// <inheritdoc />
        public CefResult<Rectangle> GetDocumentWindowRect(string tabId) {
            return this.state.GetDocumentWindowRect(tabId);
        }

        /// <inheritdoc />
        public CefResult<string> GetElementHtml(string tabId, long? elemId) {
            // A null elemId is passed through unchanged to the state, which decides what it
            // selects.
            return this.state.GetElementHtml(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<string> GetElementValue(string tabId, long elemId, string name) {
            return this.state.GetElementValue(tabId, elemId, name);
        }

        /// <inheritdoc />
        public CefResult<string> GetElementChildText(string tabId, long elemId) {
            return this.state.GetElementChildText(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<string[]> GetElementAttributes(string tabId, long elemId) {
            return this.state.GetElementAttributes(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<Rectangle> GetElementRect(string tabId, long elemId) {
            return this.state.GetElementRect(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<bool> HasElementFocus(string tabId, long elemId) {
            return this.state.HasElementFocus(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<bool> IsElementValid(string tabId, long elemId) {
            return this.state.IsElementValid(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<CefUnit> EnsureElementVisible(string tabId, long elemId) {
            return this.state.EnsureElementVisible(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<CefUnit> FocusElement(string tabId, long elemId) {
            return this.state.FocusElement(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<CefUnit> SetElementValue(string tabId, long elemId, string name, string value) {
            return this.state.SetElementValue(tabId, elemId, name, value);
        }

        /// <inheritdoc />
        public CefResult<string> GetElementStyle(string tabId, long elemId, string name) {
            return this.state.GetElementStyle(tabId, elemId, name);
        }

        /// <inheritdoc />
        public CefResult<CefUnit> SetElementStyle(string tabId, long elemId, string name, string value) {
            return this.state.SetElementStyle(tabId, elemId, name, value);
        }

        /// <inheritdoc />
        public CefResult<string> ExecuteScript(string tabId, long? elemId, string code) {
            // As with GetElementHtml, elemId may be null and is forwarded unchanged together with
            // the script text.
            return this.state.ExecuteScript(tabId, elemId, code);
        }

        /// <inheritdoc />
        public CefResult<CefUnit> PerformClick(string tabId, long elemId, int x, int y) {
            // The x and y coordinates are forwarded unchanged, without conversion.
            return this.state.PerformClick(tabId, elemId, x, y);
        }

        /// <inheritdoc />
        public CefResult<CefNodeRef[]> GetElementChildren(string tabId, long elemId) {
            return this.state.GetElementChildren(tabId, elemId);
        }

        /// <inheritdoc />
        public CefResult<CefNodeRef[]> GetLineageFromPoint(string tabId, int x, int y) {
            return this.state.GetLineageFromPoint(tabId, x, y);
        }

        /// <inheritdoc />
        public CefResult<CefNodeRef[]> GetLineageFromUid(string tabId, string uidValue, long parentFrameElemId) {
            return this.state.GetLineageFromUid(tabId, uidValue, parentFrameElemId);
        }

        /// <inheritdoc />
        public CefResult<CefUnit> ResetCachedTabWindowMapping() {
            return this.state.ResetCachedTabWindowMapping();
        }

        /// <summary>
        /// The id is a Guid, the same type as ReplaceWindowInfo.Id. The bool result is produced by
        /// the state object.
        /// </summary>
        public CefResult<bool> RemoveCachedTabWindowMapping(Guid id) {
            return this.state.RemoveCachedTabWindowMapping(id);
        }

        /// <inheritdoc />
        public CefResult<CefUnit> ResetTabWindowMappingStrategy() {
            return this.state.ResetTabWindowMappingStrategy();
        }

        /// <inheritdoc />
        public CefResult<CefUnit> SetTabWindowMappingStrategyToScreenshotOnly() {
            return this.state.SetTabWindowMappingStrategyToScreenshotOnly();
        }

        /// <inheritdoc />
        public CefResult<CefUnit> RestartDebuggerClientTcpTableSearch() {
            return this.state.RestartDebuggerClientTcpTableSearch();
        }

        /// <inheritdoc />
        public CefResult<CefUnit> StopDebuggerClient() {
            return this.state.StopDebuggerClient();
        }

        /// <summary>
        /// Has no inheritdoc, unlike most members here, but it follows the same forwarding pattern.
        /// </summary>
        public CefResult<CefUnit> ReverseKnownEndpoints() {
            return this.state.ReverseKnownEndpoints();
        }

        public CefResult<string> GetConnectionState(string tabId) {
            return this.state.GetConnectionState(tabId);
        }

        /// <summary>
        /// Returns ReplaceWindowInfo values as produced by the state object; their Equals ignores
        /// Bounds and PageUrl.
        /// </summary>
        public CefResult<ReplaceWindowInfo[]> GetAlreadyMappedWindowInfos() {
            return this.state.GetAlreadyMappedWindowInfos();
        }
    }
}
