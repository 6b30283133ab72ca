/*
 * Finds the browser documents hosted inside a CEF-based window element and turns them into web
 * document flavor elements. GetCefFlavorElements first checks the debugger client states through
 * the ICefDom proxy. It then closes occupied debugger connections, if any, and asks the proxy for
 * all tabs using the window strategy's id, URL and flavor, keeping the tabs whose window id
 * matches. Problems found along the way are attached to the source element as technology
 * limitations rather than thrown. The debugger-state check must pass before any tab lookup runs.
 */
using System;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using Ranorex.Core.Utils;
using Ranorex.Core.WinApi;
using Ranorex.Libs.Threading;
using Ranorex.Libs.WinApi;
using Ranorex.Plugin.CefHost;
using Advanced = Ranorex.Core.CoreResourcesLimitationWarnings;
using Help = Ranorex.Core.Utils.Help;
using NLog;

namespace Ranorex.Plugin {
    internal sealed class StrategyUtil {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Shared empty result returned whenever no document can be produced, so callers get an
        /// empty array rather than null.
        /// </summary>
        private static readonly FlavorElement[] NoElements = new FlavorElement[0];

        /// <summary>
        /// Returns the document elements for the source element, or an empty array when the
        /// debugger state is unusable. A reconnect limitation is recorded but does not stop the
        /// lookup. A limitation from the tab lookup is recorded while its (empty) elements are
        /// still returned.
        /// </summary>
        internal static FlavorElement[] GetCefFlavorElements(GlueRuleExecutionState state, IWindowStrategy windowStrategy, ICefDom proxy) {
            var topLevelHwnd = (IntPtr) state.SourceElement.TopLevelAncestor.GetAttributeValue("handle");
            // When the element's own handle attribute is not an IntPtr, for example when it is
            // null, the top-level window handle is used instead.
            var hwnd = state.SourceElement.GetAttributeValue("handle") as IntPtr? ?? topLevelHwnd;
            var processName = (string) state.SourceElement.TopLevelAncestor.GetAttributeValue("processname");
            var processId = (int) state.SourceElement.TopLevelAncestor.GetAttributeValue("processid");

            // The out state is the debugger client state the check ended on, and it feeds the
            // reconnect step below.
            var typeLimitation = TryVerifyDebuggerState(proxy, out var debuggerClientState);
            if (typeLimitation != null) {
                // The builder gets the process name and id of the top-level window before it is
                // built.
                state.SourceElement.Limitations.Add(typeLimitation.ProcessInfo(processName, processId).Create());
                return NoElements;
                
            }

            var tlReconnect = TryReconnectOccupiedEndpoints(debuggerClientState);

            if (tlReconnect != null) {
                state.SourceElement.Limitations.Add(tlReconnect);
            }
            
            typeLimitation = TryGetMatchingViews(state, topLevelHwnd, hwnd, proxy, windowStrategy, out var flavorElements);
            
            if (typeLimitation != null) {
                state.SourceElement.Limitations.Add(typeLimitation.ProcessInfo(processName, processId).Create());
                return flavorElements;
            }

            return flavorElements;
        }

        /// <summary>
        /// Matches tabs to the source window by the strategy's GUID and returns a limitation
        /// builder to record, or null; result is set on every path. A failing Id call yields no
        /// elements and no limitation.
        /// </summary>
        private static TechnologyLimitation.Builder TryGetMatchingViews(GlueRuleExecutionState state, IntPtr topLevelHwnd, IntPtr hwnd, ICefDom proxy, 
            IWindowStrategy windowStrategy, out FlavorElement[] result) {
            Guid elemId;
            var sourceElement = state.SourceElement;
            var sourceFlavorElement = state.SourceFlavorElement;
            try {
                elemId = windowStrategy.Id(state);
            } catch (Exception e) {
                logger.Warn(e, "Failed to get ID.");
                result = NoElements;
                return null;
            }
            var url = windowStrategy.Url(state);
            // Only one ReplaceWindowInfo is passed. It carries the source window's id, handle,
            // top-level handle, bounds, flavor and URL for the proxy's window mapping.
            var domViews = GetAllDomViews(proxy, new[] {
                new ReplaceWindowInfo(elemId, hwnd, topLevelHwnd, sourceFlavorElement.ElementRectangle, 
                    windowStrategy.Flavor, url)
            });
            
            // For Qt sources, two or more tabs sharing the same non-blank URL produce no elements
            // and a limitation. UnwrapOr(null) yields null on error, which skips this check and
            // leaves the error to the branch below.
            if (sourceFlavorElement is QtFlavorElement && domViews.UnwrapOr(null) is { } successfullResult && successfullResult.GroupBy(e => e.Url).Any(e => 
                    !string.IsNullOrWhiteSpace(e.Key) && e.Count() > 1)) {
                result = NoElements;
                return CefUtil.BuildLimitation("multiple-tabs-with-same-url",
                    Advanced.CEFMultipleTabsWithSameUrlLimitation);
            }

            if (domViews.IsError) {
                result = NoElements;
                // Maps the error kind to a limitation id: an empty handle map, a window that
                // cannot be identified, and any other error, which is reported as the debug port
                // being in use.
                return domViews.Error.Value.Error switch {
                    CefErrorType.HwndMapEmpty => CefUtil.BuildLimitation("no-dom-hwnd-map",
                        Advanced.CEFLimitation),
                    CefErrorType.CannotIdentifyWindow => CefUtil.BuildLimitation("dom-hwnd-map-window-identification",
                        Advanced.CEFLimitation),
                    _ => CefUtil.BuildLimitation("chrome-debug-port-used",
                        Advanced.CEFLimitation)
                };
            }

            // Only tabs whose window info carries the same GUID as the source element are kept.
            // Each becomes a web document with its own tab proxy keyed by the tab id.
            var matchedWindowInfos = domViews.Success.Where(t => t.WindowInfo.Id.Equals(elemId)).ToArray();
            if (matchedWindowInfos.Any()) {
                result = matchedWindowInfos.Select(v =>
                    CreateCefWebDocument(sourceFlavorElement, v.WindowInfo, sourceElement.TopLevelAncestor, proxy,
                        CreateCefTabProxy(proxy, v.Id)))
                    .ToArray();
                
                return null;
            }
            
            result = NoElements;
            // No tab matched, so the source and every candidate's id, handles and bounds are
            // logged for comparison.
            logger.Warn($"Failed to get DOM for id:{elemId}, hWnd:{hwnd}, formhWnd:{topLevelHwnd}, bounds:{sourceFlavorElement.ElementRectangle}");
            
            foreach (var t in domViews.Success) {
                logger.Info($"- Did not match: id:{t.WindowInfo.Id}, hWnd:{t.WindowInfo.Hwnd}, formhWnd:{t.WindowInfo.FormHwnd}, bounds:{t.WindowInfo.Bounds}");
            }

            // An element that is both invisible and empty in size is reported with no elements and
            // no limitation.
            if (!sourceElement.Visible && sourceElement.Size.IsEmpty) {
                return null;
            }

            return CefUtil.BuildLimitation("no-dom-in-map", 
                string.Format(Advanced.CEFLimitation, state.SourceFlavorElement.FlavorName));
        }

        /// <summary>
        /// Try to verify the debugger state.
        /// The optional return value is a limitation.
        /// </summary>
        /// <param name="proxy">The ICefDom used to query the state.</param>
        /// <param name="state">The client debugger client state</param>
        /// <returns>Returns the limitation or null if none can be identfied.</returns>
        private static TechnologyLimitation.Builder TryVerifyDebuggerState(ICefDom proxy, out DebuggerClientState state) {
            // Initialised so the out value is defined on every return path; it stays at default
            // when the proxy reports no states.
            state = default;
            var debuggerClientStates = proxy.DebuggerClientStates();
            
            // The first failed state query produces the limitation, with its error kind and
            // message formatted into the text.
            if (debuggerClientStates.Any(e => e.IsError)) {
                var error = debuggerClientStates.First(e => e.IsError);
                return CefUtil.BuildLimitation("chrome-debug-host", 
                        string.Format(Localization.TlInvalidHostState2A, error.Error!.Value.Error, error.Error.Value.Message))
                    .Help(Help.HelpKeywords.LimitationCefTesting);
            }

            // States are checked in order. The first one whose connection startup failed returns a
            // limitation whose id includes the error kind, leaving state set to that entry. If
            // none failed, state holds the last entry.
            foreach (var result in debuggerClientStates) {
                state = result.Success;
                var connectionStartupResult =
                    state.ConnectionStartupResult;

                if (connectionStartupResult.IsError) {
                    return CefUtil.BuildLimitation(
                            $"chrome-debug-protocol-{connectionStartupResult.Error!.Value.Error}", Advanced.CEFPortLimitation)
                        .Help(Help.HelpKeywords.LimitationCefTesting);
                }
            }
            
            return null;
        }

        /// <summary>
        /// Frees debugger endpoints held by other processes. Returns null when none are occupied or
        /// no matching connection exists; otherwise returns the closer tool's limitation.
        /// </summary>
        private static TechnologyLimitation TryReconnectOccupiedEndpoints(DebuggerClientState debuggerClientState) {
            if (!debuggerClientState.HasOccupiedEndpoints) {
                return null;
            }
            
            // The table lists every TCP connection on the machine together with its owning process
            // id.
            var tcpTable = NativeUtilityMethods.GetExtendedTcpTable(true,
                TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL).ToArray();

            var processId = debuggerClientState.CefHostProcessId;

            // Collects the remote ports of the CEF host's established connections. For a host
            // connected from local port 50000 to port 9300, 9300 is collected.
            var establishedRemotePorts =
                tcpTable.Where(t => t.owningPid == processId && t.state == MIB_TCP_STATE.MIB_TCP_STATE_ESTABLISHED)
                    .Select(c => c.RemotePort).ToArray();

            // Rows whose local port is one of those remote ports are the other ends of the host's
            // connections. Only rows owned by a process named chrome (in any case) are kept, one
            // per owning process, remote address and remote port.
            var resultSet = tcpTable
                .Where(t => establishedRemotePorts.Contains(t.LocalPort))
                .Where(c => string.Equals(c.ProcessName, "chrome", StringComparison.OrdinalIgnoreCase))
                .DistinctBy(a => (a.owningPid, a.RemoteAddresse, a.RemotePort)).ToArray();
            
            if (resultSet.Any()) {
                // The connections are closed here as a side effect; the tool then exposes the
                // limitation to report.
                var tcpCloserTool = new TcpCloserTool(resultSet);
                tcpCloserTool.CloseTcpConnections();

                return tcpCloserTool.TechnologyLimitation;
            }

            return null;
        }

        // workaround for deadlock during opening/closing debuggers frequently
        // open/close debuggers
        private static CefResult<CefTabWindowInfo[]> GetAllDomViews(ICefDom proxy,
            ReplaceWindowInfo[] replaceWindowInfos) {
            // Asks the proxy for all tabs up to six times, stopping at the first error or the
            // first non-empty result. After six empty results, the last empty result is returned.
            var tries = 0;
            var domViews = CefResult.Unknown<CefTabWindowInfo[]>();
            while (tries < 6) {
                domViews = proxy.GetAllTabs(replaceWindowInfos);
                
                if (domViews.IsError) {
                    break;
                }
                
                if (domViews.Success.Length != 0) {
                    break;
                }
                
                // The waits after attempts one to five are 0, 15, 30, 45 and 60. No wait follows
                // the sixth attempt because the loop ends there.
                if (tries < 5) {
                    // await for a bit considering the debugger is "at rest".
                    // by increasing the sleep for each subsequent open and close.
                    ThreadOps.TracedSleep(15 * tries);
                }

                tries++;
            }

            return domViews;
        }

        private static CefWebDocumentFlavorElement CreateCefWebDocument(FlavorElement hostFlavorElement, ReplaceWindowInfo replaceInfo, 
            IElement topLevelAncestor, ICefDom cefDomProxy, ICefTab tabProxy) {
            return new CefWebDocumentFlavorElement(hostFlavorElement, replaceInfo, topLevelAncestor, cefDomProxy, tabProxy, false);
        }

        private static ICefTab CreateCefTabProxy(ICefDom proxy, string tabId) {
            return new CefTab(proxy, tabId);
        }
    }


}
