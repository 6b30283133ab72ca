/*
 * Keeps the connections to Chromium debug endpoints for an embedded browser host and answers DOM
 * queries and actions for one tab at a time. The start methods find debug ports from the command
 * line or the TCP table and open one connector per port, each of which discovers tab endpoints.
 * GetAllTabs then refreshes those endpoints and pairs them with native windows in a locked
 * tab-to-window mapping. Every other public call first resolves a tab id to an endpoint through
 * the connectors and then works on its cached DOM nodes or sends DevTools protocol commands.
 * Stopping clears the mapping and disposes all connectors.
 */
namespace Ranorex.Plugin.CefHost {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using Newtonsoft.Json.Linq;
    using Ranorex.Common;
    using Ranorex.Common.Collections;
    using Ranorex.Common.Extensions;
    using Ranorex.Common.Threading;
    using Ranorex.Common.Validation;
    using Ranorex.Core;
    using Ranorex.Libs;

    internal sealed class CefDomState : ICefDom, ICefDomInternal {
        private static readonly NLog.Logger log = LoggerFactory.Get();

        private const string HtmlTagId = "HTML";
        private const string DocumentFragmentId = "#document-fragment";
        /// <summary>
        /// Frame element ids greater than this value are treated as real frame elements in
        /// GetLineageFromUid; this value or lower means the top-level document.
        /// </summary>
        private const int RootFrameId = 1;
        /// <summary>
        /// Null when the parameterless constructor is used, which makes port discovery fall back to
        /// the current process id.
        /// </summary>
        private readonly int? targetProcessId;
        private readonly IChromeDebugProtocolEndpointDiscovererFactory discovererFactory;
        private readonly IChromeDebugProtocolClientFactory clientFactory;

        /// <summary>
        /// Maps each tab endpoint to the native window it was matched with; it is only read or
        /// changed inside an Access() scope so that concurrent callers see a consistent mapping.
        /// </summary>
        private readonly Locked<IndexedDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo>> tabWindowMapping =
            Locked.From(new IndexedDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo>());

        /// <summary>
        /// Production wiring: endpoints are discovered over HTTP and clients talk over WebSockets.
        /// </summary>
        public CefDomState() : this(new HttpTabDiscovererFactory(), new WebSocketClientFactory()) { }

        public CefDomState(int targetProcessId) : this() {
            this.targetProcessId = targetProcessId;
        }

        /// <summary>
        /// Lets other code supply its own discoverer and client factories; targetProcessId stays
        /// null here.
        /// </summary>
        internal CefDomState(IChromeDebugProtocolEndpointDiscovererFactory discovererFactory,
                             IChromeDebugProtocolClientFactory clientFactory) {
            this.discovererFactory = discovererFactory;
            this.clientFactory = clientFactory;
        }

        /// <summary>
        /// Shared empty result for the child helpers, so no new array is allocated when a node has
        /// no frame or shadow content.
        /// </summary>
        static readonly long[] NoNodeIds = new long[0];

        /// <summary>
        /// One connector per debug port; TryStartDebuggerClient skips ports that are already
        /// present, so a port never appears twice.
        /// </summary>
        private readonly IList<ChromeDebugProtocolClientConnector> devToolsClient =
            new List<ChromeDebugProtocolClientConnector>();

        /// <summary>
        /// Wraps every connector as Ok, including connectors whose startup result is a failure, and
        /// materialises the list so later changes to the connectors do not alter the returned
        /// sequence.
        /// </summary>
        public IEnumerable<CefResult<DebuggerClientState>> DebuggerClientStates() {
            return devToolsClient.Select(e => CefResult
                .Ok(new DebuggerClientState(e, e.ConnectionStartupResult))).ToList();
        }

        /// <summary>
        /// Returns the first connector that knows the tab; an unknown tab id gives an error rather
        /// than an empty state.
        /// </summary>
        public CefResult<DebuggerClientState> DebuggerClientState(string tabId) {
            foreach (var debuggerClient in devToolsClient) {
                if (debuggerClient.GetEndpointById(tabId) != null) {
                    return CefResult
                        .Ok(new DebuggerClientState(debuggerClient, debuggerClient.ConnectionStartupResult));
                }
            }

            return CefResult.Error<DebuggerClientState>("Tab " + tabId + " not found.");
        }

        /// <summary>
        /// Primary/default way to start the debugger client - where the possible debug port is found automatically based on the
        /// current custom CEF command line argument OR if not present found automatically based on the list of currently known
        /// TCP connections. If a <see cref="targetProcessId"/> was provided, then we use this id to filter TCP connections.
        /// Otherwise we use at the moment <see cref="Process.GetCurrentProcess"/> - which most of the case is the correct process,
        /// since we run within the <see cref="Application"/> domain. However we run injected CEF.Host DLL, and its possible
        /// that they are outdated (i.e. user updated Ranorex, instead of restarting automation server).
        /// </summary>
        public CefResult<CefUnit> StartDebuggerClient() {
            // With no target process, the command-line port is used only if it belongs to this
            // process. When that lookup yields no usable ports, TryStartDebuggerClient returns an
            // error and OrElse falls back to searching the TCP table for ports owned by the
            // current process.
            if (targetProcessId == null) {
                return TryStartDebuggerClient(CefHostUtil.TryGetDebuggerPortFromCommandLine()
                                                         .AndThen(CefHostUtil.FilterPortsForCurrentProcessOnly).Success)
                    .OrElse(_ => CefHostUtil.TryGetDebuggerPortFromTcpTable(Process.GetCurrentProcess().Id)
                                            .AndThen(TryStartDebuggerClient));
            }

            // Same two-step search, but both the command line and the TCP table are read for the
            // given target process instead of this one.
            return TryStartDebuggerClient(CefHostUtil.TryGetDebuggerPortFromCommandLineForTargetProcess(targetProcessId.Value).Success)
                .OrElse(_ => CefHostUtil.TryGetDebuggerPortFromTcpTable(targetProcessId.Value)
                                        .AndThen(TryStartDebuggerClient));
        }

        /// <summary>
        /// Skips the command-line lookup entirely; any ports found in the TCP table replace all
        /// existing connectors through TryRestartDebuggerClient.
        /// </summary>
        public CefResult<CefUnit> RestartDebuggerClientTcpTableSearch() {
            if (targetProcessId == null) {
                return CefHostUtil.TryGetDebuggerPortFromTcpTable(Process.GetCurrentProcess().Id)
                                  .AndThen(TryRestartDebuggerClient);
            }

            return CefHostUtil.TryGetDebuggerPortFromTcpTable(targetProcessId.Value)
                              .AndThen(TryRestartDebuggerClient);
        }

        public CefResult<CefUnit> StopDebuggerClient() {
            return StopDebuggerClientInternal();
        }

        public CefResult<CefTabWindowInfo[]> GetAllTabs(ReplaceWindowInfo[] replaceWindowInfos) {
            // Each step runs only if the previous one succeeded: there must be connectors, at
            // least one known endpoint, freshly updated endpoints and a successful window mapping
            // before the mapped tabs are read back.
            return IsDebuggerClientStarted()
                .AndThen(_ => IsDebuggerClientConnected())
                .AndThen(_ => UpdateTabEndpoints())
                .AndThen(_ => MapWindowToDom(replaceWindowInfos))
                .AndThen(_ => GetAllMappedTabs());
        }

        public CefResult<CefTabWindowInfo> GetTabInfo(string tabId) {
            // The mapping lock stays held while the tab info is built, so the entry cannot be
            // removed in the meantime.
            using (var scope = tabWindowMapping.Access()) {
                var mapped = scope.Value.FirstOrDefault(e => e.Key.Id == tabId);
                if (mapped.Key == null) {
                    return CefResult.Error<CefTabWindowInfo>(CefErrorType.NotFound, "Tab " + tabId + " not found.");
                }
                // Relies on the connector's Framework having a value, which MapWindowToDom sets
                // once a map succeeds; a tab that is mapped has therefore normally passed through
                // GetAllTabs.
                var connector = GetConnectorByTabId(tabId);
                return CefResult.Ok(CreateTabWindowInfo(mapped.Key, mapped.Value, connector.Framework.Value, connector.Version));
            }
        }

        private ChromeDebugProtocolClientConnector GetConnectorByTabId(string tabId) {
            return devToolsClient.FirstOrDefault(e => e.GetEndpointById(tabId) != null);
        }

        public CefResult<CefUnit> SelectTab(string tabId) {
            // Only checks that the tab id resolves; the endpoint itself is discarded.
            return Tab(tabId).And(CefResult.Unit());
        }

        public CefResult<CefNodeRef[]> GetDocumentChildren(string tabId) {
            var tab = Tab(tabId);
            if (tab.IsError) {
                return tab.ToErrorOf<CefNodeRef[]>();
            }

            var root = RootNode(tab.Success);
            if (root.IsError) {
                return root.ToErrorOf<CefNodeRef[]>();
            }

            // Picks the first root child that is cached as an element, normally the HTML element;
            // FirstOrDefault over ids yields 0 when none is cached yet.
            var firstReadyChild = root.Success.Children.FirstOrDefault(c => tab.Success.GetNode(c)?.Type == NodeType.Element);
            // Reported as Unknown rather than Error, since the document may still be loading and a
            // later call can succeed.
            if (firstReadyChild == 0) {
                return CefResult.Unknown<CefNodeRef[]>("No children for root node at tab " + tabId + " available (yet).");
            }

            return GetElementChildren(tabId, firstReadyChild);
        }

        public CefResult<Rectangle> GetDocumentWindowRect(string tabId) {
            // Framework and SourceFlavor come from the connector that owns the tab and must have
            // been set by an earlier successful window mapping.
            return Tab(tabId).AndThen(tab =>
                CefResult.FromNullable(tab.GetDocumentWindowRect(GetConnectorByTabId(tabId).Framework.Value,
                                                                 GetConnectorByTabId(tabId).SourceFlavor.Value)));
        }

        public CefResult<float> GetDocumentZoom(string tabId) {
            return Tab(tabId).AndThen(tab => CefResult.FromNullable(tab.GetZoom()));
        }

        public CefResult<string> GetElementValue(string tabId, long elemId, string name) {
            return Tab(tabId).AndThen(t => Node(t, elemId))
                             .AndThen(node => {
                                 // "tagName" and "value" get special handling; any other name is
                                 // read as an attribute from the cached node.
                                 switch (name) {
                                     case "tagName":
                                         return CefResult.Ok(node.Tag);
                                     case "value":
                                         // The live JavaScript value property is read because it
                                         // follows user input, while the cached node value may be
                                         // stale.
                                         var value = node.RuntimeObject
                                                         .Invoke("function(){return this.value;}", returnByValue: true);
                                         if (value.IsError) {
                                             return CefResult.Error<string>(node.Value);
                                         }

                                         // A null live value falls back to the cached node value.
                                         return CefResult.Ok(value.Success.Value<string>("value") ?? node.Value);
                                     default:
                                         return CefResult.Ok(node.GetAttributeValue(name));
                                 }
                             });
        }

        public CefResult<Rectangle> GetElementRect(string tabId, long elemId) {
            return Tab(tabId).AndThen(t => Node(t, elemId))
                             .AndThen(node => {
                                 if (node.Type != NodeType.Element) {
                                     // Only element nodes have a bounding rectangle; text and
                                     // other node types give Unknown.
                                     return CefResult.Unknown<Rectangle>(string.Format("Unknown node for GetElementRect: {0}: {1}", "elemId", elemId));
                                 }

                                 // The script returns "left;top;width;height", for example
                                 // "10;20;100;50", which ParseRectangle turns into a rectangle; a
                                 // null result or a failed parse becomes an error.
                                 return node.RuntimeObject
                                            .Invoke(@"
                    function(){
                        var r = this.getBoundingClientRect();
                        return r.left+';'+r.top+';'+r.width+';'+r.height;
                    }", returnByValue: true)
                                            .AndThen(CefResult.FromNullable<JToken>)
                                            .Or("Failed to get result from BoundingClientRect")
                                            .AndThen(value => CefResult.FromNullable(ParseUtil.ParseRectangle(value.Value<string>("value"))));
                             });
        }

        public CefResult<CefUnit> SetElementValue(string tabId, long elemId, string name, string value) {
            var tab = Tab(tabId);
            if (tab.IsError) {
                return tab.ToErrorOf<CefUnit>();
            }

            // "value" is set as the live JavaScript property so input fields change what they
            // show; any other name is written as a DOM attribute through the protocol.
            if (name == "value") {
                var elementNode = tab.Success.GetNode(elemId);
                // A node missing from the cache is skipped without error, and the results of both
                // the script call and the protocol send are not checked, so Unit is returned once
                // the tab resolves.
                if (elementNode != null) {
                    elementNode.RuntimeObject.Invoke("function(v){this.value=v;}", returnByValue: true, value);
                }
            }
            else {
                tab.Success.Send("DOM.setAttributeValue", "nodeId", elemId, "name", name, "value", value);
            }

            return CefResult.Unit();
        }

        public CefResult<CefNodeRef[]> GetElementChildren(string tabId, long elemId) {
            var tab = Tab(tabId);
            if (tab.IsError) return tab.ToErrorOf<CefNodeRef[]>();

            var node = Node(tab.Success, elemId);
            if (node.IsError) return node.ToErrorOf<CefNodeRef[]>();

            // Children must be requested before reading Children, because the cache may not hold
            // them yet.
            RequestChildrenIfNeeded(tab.Success, node.Success);
            var children = new List<long>();
            children.AddRange(node.Success.Children);
            // Besides ordinary children, a frame contributes the children of its document's HTML
            // element and a shadow host contributes its shadow roots' children, so the tree can be
            // walked across frames and shadow DOM.
            children.AddRange(GetContentDocumentNodes(tab.Success, node));
            children.AddRange(GetShadowRootNodesChildren(tab.Success, node));

            // Text, comment and fragment nodes are filtered out; only element ids with their tag
            // are returned.
            return CefResult.Ok((from id in children
                                 let node1 = tab.Success.GetNode(id)
                                 where node1?.Type == NodeType.Element
                                 select new CefNodeRef(id, node1.Tag)).ToArray());
        }

        public CefResult<CefNodeRef[]> GetLineageFromPoint(string tabId, int x, int y) {
            var tab = Tab(tabId);
            if (tab.IsError) return tab.ToErrorOf<CefNodeRef[]>();


            // The page is asked for its scroll position, which is added to the incoming point: for
            // example (10, 20) with a scroll of (0, 300) is sent as (10, 320).
            var scrollOffset = GetScrollOffset(tab.Success);
            if (scrollOffset.IsError) return scrollOffset.ToErrorOf<CefNodeRef[]>();

            x += scrollOffset.Success.X;
            y += scrollOffset.Success.Y;

            var nodeIdResult = tab
                .Success
                .Send("DOM.getNodeForLocation", "x", x, "y", y);
            if (nodeIdResult.IsError) {
                return CefResult.Unknown<CefNodeRef[]>(string.Format("FromPoint into tab {0} returned: {1}.", tabId, nodeIdResult.Error));
            }

            // The protocol may answer with a frontend nodeId or only a backendNodeId;
            // ResolveNodeId handles both and returns 0 when neither yields a usable id.
            var nodeId = ResolveNodeId(tab.Success, nodeIdResult.Success);
            if (nodeId <= 0) {
                return CefResult.Unknown<CefNodeRef[]>(string.Format("FromPoint into tab {0} returned invalid nodeId {1}.", tabId, nodeId));
            }

            CefResult<DomNode> found;
            try {
                // The node may only reach the local cache shortly after the protocol reports it,
                // so the lookup is retried before giving up.
                found = WaitForNodeToBeCached(tab.Success, nodeId);
            }
            catch (AggregateException) {
                log.Info(string.Format("{0} could not find the node: {1} after multiple retries.", "GetLineageFromPoint", nodeId));
                return CefResult.Unknown<CefNodeRef[]>(string.Format("FromPoint into tab {0} returned unknown node {1}.", tabId, nodeId));
            }

            return CefResult.FromEnumerable(GetLineageFromElement(tab, found.Success));
        }

        public CefResult<CefNodeRef[]> GetLineageFromUid(string tabId, string uidValue, long parentFrameElemId) {
            var tab = Tab(tabId);
            if (tab.IsError) return tab.ToErrorOf<CefNodeRef[]>();

            // A node already cached with that uid is used directly; the protocol query below only
            // runs on a cache miss.
            var node = tab.Success.GetNodeByUid(uidValue);
            if (node == null) {
                // For a real frame element, the search is scoped to that frame's content document;
                // otherwise it starts at the tab's root document.
                if (parentFrameElemId > RootFrameId) {
                    var parentFrame = Node(tab.Success, parentFrameElemId);
                    if (parentFrame.IsError) {
                        return CefResult.Unknown<CefNodeRef[]>(
                            string.Format("FromUid into tab {0} failed to find parent frame node '{1}'.", tabId, parentFrameElemId));
                    }

                    parentFrameElemId = parentFrame.Success.ContentDocument.Value;
                }
                else {
                    parentFrameElemId = tab.Success.GetRootNode().Id;
                }

                // The uid is turned into a CSS id selector so DOM.querySelector can find it; a
                // nodeId of 0 in the answer means no match.
                var nodeIdResult = tab.Success.Send("DOM.querySelector",
                                                    "nodeId", parentFrameElemId,
                                                    "selector", MakeCssSelectorFromUid(uidValue));

                if (nodeIdResult.IsError) {
                    return CefResult.Unknown<CefNodeRef[]>("FromUid into tab " + tabId + " failed to find node '" + uidValue + "'.");
                }

                var nodeId = nodeIdResult.Success.Value<long>("nodeId");
                if (nodeId <= 0) {
                    return CefResult.Unknown<CefNodeRef[]>(string.Format("FromUid into tab {0} returned invalid nodeId {1}.", tabId, nodeId));
                }

                CefResult<DomNode> found;
                try {
                    found = WaitForNodeToBeCached(tab.Success, nodeId);
                }
                catch (AggregateException) {
                    log.Info(string.Format("{0} could not find the node: {1} after multiple retries.", "GetLineageFromUid", nodeId));
                    return CefResult.Unknown<CefNodeRef[]>(string.Format("FromUid into tab {0} returned unknown node {1}.", tabId, nodeId));
                }

                node = found.Success;
            }

            // The lineage runs from the outermost element down to the found node.
            return CefResult.Ok(GetLineageFromElement(tab, node).ToArray());
        }

        public CefResult<string> GetElementStyle(string tabId, long elemId, string name) {
            return Tab(tabId).AndThen(tab => Node(tab, elemId))
                             .AndThen(node => {
                                 // Styles are loaded on demand before the cache is read; the flag
                                 // passed is false only when "visibility" is requested.
                                 node.EnsureStylesAvailable(name != "visibility");
                                 // An unknown style name gives an error result instead of an empty
                                 // string.
                                 return CefResult.FromNullable(node.CachedStyles.TryGet(name));
                             });
        }

        public CefResult<CefUnit> SetElementStyle(string tabId, long elemId, string name, string value) {
            return Tab(tabId).AndThen(tab => Node(tab, elemId))
                             .AndThen(node => node
                                 .RuntimeObject
                                 .Invoke("function(n, v){this.style[n] = v; return '';}",
                                         returnByValue: true, name, value))
                             .AndThen(_ => CefResult.Unit());
        }

        public CefResult<string> ExecuteScript(string tabId, long? elemId, string code) {
            // Without an element id the script runs against the root node; GetDomNode swaps a
            // frame element for its content document first.
            return Tab(tabId).AndThen(tab => elemId != null ? Node(tab, elemId.Value) : RootNode(tab))
                             .AndThen(node => GetDomNode(tabId, node))
                             .AndThen(node => node.RuntimeObject.Invoke(code, returnByValue: true))
                             .AndThen(node => {
                                 // A thrown JavaScript error comes back as a remote object with
                                 // subtype "error"; its description becomes the error message.
                                 if (node?.Value<string>("subtype") == "error") {
                                     return CefResult.Error<string>(node.Value<string>("description"));
                                 }

                                 // A result without a "value" field, such as a script returning
                                 // undefined, is reported as the string "undefined".
                                 return CefResult.FromNullable((node?["value"])?.ToString() ?? "undefined");
                             });
        }

        public CefResult<CefUnit> PerformClick(string tabId, long elemId, int x, int y) {
            return Tab(tabId).AndThen(tab => Node(tab, elemId))
                             .AndThen(node => {
                                 // The click is dispatched through the element's own click()
                                 // method inside the page; the result of the call is not checked.
                                 node.RuntimeObject.Invoke(@"
                function(){
                    this.click();
                    return '';
                }", returnByValue: true);
                                 return CefResult.Unit();
                             });
        }


        public CefResult<string> GetElementHtml(string tabId, long? elemId) {
            var tab = Tab(tabId);
            if (tab.IsError) return tab.ToErrorOf<string>();
            // Without an element id the whole document's HTML is fetched; a frame element is
            // replaced by its content document before DOM.getOuterHTML is sent.
            return (elemId != null ? Node(tab.Success, elemId.Value) : RootNode(tab.Success))
                .AndThen(n => GetDomNode(tabId, n))
                .AndThen(n => tab.Success.Send("DOM.getOuterHTML", "nodeId", n.Id))
                .AndThen(result => CefResult.FromNullable(result.Value<string>("outerHTML")));
        }

        public CefResult<string> GetElementChildText(string tabId, long elemId) {
            return Tab(tabId).AndThen(tab => Node(tab, elemId))
                             .AndThen(node => CefResult.FromNullable(node.GetChildText()));
        }


        public CefResult<string[]> GetElementAttributes(string tabId, long elemId) {
            // A node without an attribute map gives an error naming the element and tab rather
            // than an empty array.
            return Tab(tabId).AndThen(tab => Node(tab, elemId))
                             .AndThen(node => CefResult.FromNullable(node.Attributes?.Keys.ToArray())
                              .Or(string.Format("Attributes == null for elemId {0} in tab {1}.", elemId, tabId)));
        }

        public CefResult<bool> HasElementFocus(string tabId, long elemId) {
            return Tab(tabId).AndThen(tab => Node(tab, elemId))
                             .AndThen(node => node.RuntimeObject.Invoke(@"
                function(){
                    return document.activeElement === this;
                }", returnByValue: true))
                             .AndThen(result => CefResult.Ok(result.Value<bool>("value")));
        }

        public CefResult<bool> IsElementValid(string tabId, long elemId) {
            // An element counts as valid when it is present in the tab's node cache; a missing
            // node gives an error, not false.
            return Tab(tabId).AndThen(tab => Node(tab, elemId))
                             .AndThen(_ => CefResult.Ok(true));
        }

        public CefResult<CefUnit> EnsureElementVisible(string tabId, long elemId) {
            return Tab(tabId).AndThen(tab => Node(tab, elemId))
                             .AndThen(node => {
                                 // scrollIntoViewIfNeeded leaves the page as it is when the
                                 // element is already visible; the call's result is not checked.
                                 node.RuntimeObject.Invoke(@"
                function(){
                    this.scrollIntoViewIfNeeded();
                    return '';
                }", returnByValue: true);
                                 return CefResult.Unit();
                             });
        }

        public CefResult<CefUnit> FocusElement(string tabId, long elemId) {
            var tab = Tab(tabId);
            if (tab.IsError) return tab.ToErrorOf<CefUnit>();

            // The result of DOM.focus is not checked, so Unit is returned once the tab resolves.
            tab.Success.Send("DOM.focus", "nodeId", elemId);
            return CefResult.Unit();
        }

        /// <summary>
        /// Only forgets the window pairings; connectors and endpoints stay, and the next GetAllTabs
        /// maps again.
        /// </summary>
        public CefResult<CefUnit> ResetCachedTabWindowMapping() {
            using (var scope = tabWindowMapping.Access()) {
                scope.Value.Clear();
            }

            return CefResult.Unit();
        }

        public CefResult<bool> RemoveCachedTabWindowMapping(Guid id) {
            using (var scope = tabWindowMapping.Access()) {
                // ToNullables lets SingleOrDefault return null when no entry has the id, which is
                // then reported as NotFound.
                var info = scope.Value.ToNullables()
                            .SingleOrDefault(x => x.Value.Value.Id == id);
                if (info != null) {
                    return CefResult.Ok(scope.Value.Remove(info.Value));
                }

                return CefResult.Error<bool>(CefErrorType.NotFound, string.Format("Unknown tab mapping id {0}.", id));
            }
        }

        public CefResult<CefUnit> ResetTabWindowMappingStrategy() {
            // Changes the shared HwndToDomMapper.Instance, so every later map uses the default
            // strategies, not just this object's.
            HwndToDomMapper.Instance.Remap(HwndToDomMapper.CreateDefaultMapStrategies());
            return CefResult.Unit();
        }

        public CefResult<CefUnit> SetTabWindowMappingStrategyToScreenshotOnly() {
            // Limits mapping on the shared mapper to the screenshot strategy until
            // ResetTabWindowMappingStrategy is called.
            HwndToDomMapper.Instance.Remap(new IMapStrategy[] { new ByScreenshotStrategy() });
            return CefResult.Unit();
        }

        public CefResult<CefUnit> ReverseKnownEndpoints() {
            foreach (var connector in devToolsClient) {
                connector.ReverseKnownEndpoints();
            }

            return CefResult.Unit();
        }

        public CefResult<string> GetConnectionState(string tabId) {
            // Returns the endpoint's connection state as text.
            return Tab(tabId).AndThen(t => t.State.ToString().Ok());
        }

        public CefResult<ReplaceWindowInfo[]> GetAlreadyMappedWindowInfos() {
            using (var scope = tabWindowMapping.Access()) {
                // Copies the values into an array under the lock, so the caller gets a snapshot
                // that later changes to the mapping do not affect.
                return CefResult.Ok(scope.Value.Values.ToArray());
            }
        }

        private CefResult<CefTabWindowInfo[]> GetAllMappedTabs() {
            using (var scope = tabWindowMapping.Access()) {
                // Built inside the lock; each entry looks up its owning connector to read the
                // framework and version.
                return CefResult.FromEnumerable(scope.Value.Select(e =>
                                                                       CreateTabWindowInfo(e.Key, e.Value,
                                                                                           GetConnectorByTabId(e.Key.Id).Framework.Value,
                                                                                           GetConnectorByTabId(e.Key.Id).Version)));
            }
        }

        private static CefTabWindowInfo CreateTabWindowInfo(ChromeDebugProtocolClient endpoint,
                                                            ReplaceWindowInfo windowInfo,
                                                            CefFramework framework,
                                                            ChromeVersion version) {
            endpoint.CheckNotNull(nameof(endpoint));
            var page = endpoint.ChromiumTabPage;
            // GetReadyState evaluates document.readyState on the tab, so every built info costs
            // one round trip to the browser.
            return new CefTabWindowInfo(page.Id, false, page.PageUrl, page.Title, GetReadyState(endpoint), GetChromeVersion(version), EnumHelper.GetEnumDescription(framework), windowInfo);
        }

        private static string GetChromeVersion(ChromeVersion version) {
            var cefVersion = new System.Text.StringBuilder();
            // An empty browser name is shown as "CEF". The user agent is split on spaces and its
            // second-to-last token is appended: "A B C" gives ", B". A protocol version, when
            // known, is appended last.
            cefVersion.Append(string.IsNullOrWhiteSpace(version.Browser) ? "CEF" : version.Browser);
            var splitUaString = version.UserAgent?.Split(' ');
            if ((splitUaString != null) && (splitUaString.Length > 1)) {
                cefVersion.Append(", " + splitUaString.AsEnumerable().Reverse().Skip(1).Take(1).First());
            }

            if (version.ProtocolVersion != null) {
                cefVersion.Append(", Protocol-Version: " + version.ProtocolVersion);
            }

            return cefVersion.ToString();
        }

        private static string MakeCssSelectorFromUid(string uidValue) {
            if (string.IsNullOrWhiteSpace(uidValue)) {
                return uidValue;
            }

            // A CSS id may not start with a digit, so the first digit is written as a hex escape
            // followed by a space: "1abc" becomes "#\31 abc".
            if (uidValue[0] >= '0' && uidValue[0] <= '9') {
                uidValue = string.Format("\\3{0} {1}", uidValue[0], uidValue.Substring(1));
            }

            return "#" + uidValue;
        }


        private CefResult<DomNode> GetDomNode(string tabId, DomNode node) {
            var result = CefResult.Ok(node);
            // A frame element is replaced by the node of its content document, so scripts and HTML
            // calls act on the frame's document rather than the frame tag.
            if (node.ContentDocument != null) {
                result = Tab(tabId).AndThen(tab => Node(tab, node.ContentDocument.Value));
            }

            return result;
        }

        private CefResult<CefUnit> UpdateTabEndpoints() {
            try {
                // Any exception from any connector stops the loop and becomes an error holding the
                // full exception text.
                foreach (var connector in devToolsClient) {
                    connector.UpdateTabEndpoints();
                }
            }
            catch (Exception e) {
                return CefResult.Error<CefUnit>(e.ToString());
            }

            return CefResult.Unit();
        }


        private CefResult<CefUnit> MapWindowToDom(ReplaceWindowInfo[] replaceWindowInfos) {
            foreach (var connector in devToolsClient) {
                // Both values are filled in by the connector from the window infos;
                // framework.Value below requires that a framework was found.
                CefFramework? framework = null;
                ReplaceSourceFlavor? sourceFlavor = null;
                connector.GetSourceFlavorAndFramework(replaceWindowInfos, out framework, out sourceFlavor);
                using (var scope = tabWindowMapping.Access()) {
                    // The mapper fills the shared mapping with this connector's endpoints; the
                    // first connector whose map succeeds stores its framework and flavor and ends
                    // the loop, so later connectors are not mapped in that call.
                    var map = HwndToDomMapper.Instance.Map(scope.Value,
                                                           connector.Endpoints.ToSet(),
                                                           replaceWindowInfos,
                                                           framework.Value);
                    if (map.IsSuccess) {
                        connector.SetSourceFlavorAndFramework(framework, sourceFlavor);
                        return map;
                    }
                }
            }
            // Reached when there are no connectors or no connector could be mapped to any window.
            return CefResult.Error<CefUnit>(CefErrorType.NoWindow);
        }

        private static string GetReadyState(ChromeDebugProtocolClient endpoint) {
            var result = endpoint.Evaluate("document.readyState");
            // A failed evaluation, an empty answer or a thrown page exception all give a null
            // ready state instead of an error.
            if (result.IsError || result.Success == null || result.Success.Value<bool>("wasThrown")) {
                return null;
            }

            // Otherwise the page's readyState string, such as "loading" or "complete", is read
            // from result.value.
            return ((JToken)result.Success.Value<JObject>("result")).Value<string>("value");
        }

        private static bool IsIgnoredNode(DomNode node) {
            // These nodes are structural containers (the HTML element, documents and fragments),
            // so they are left out of lineages.
            return node.Tag == HtmlTagId || node.Tag == "#document" || node.Tag == DocumentFragmentId;
        }

        private static List<CefNodeRef> GetLineageFromElement(CefResult<ChromeDebugProtocolClient> tab, DomNode currentElement) {
            var elements = new List<DomNode>();
            // Walks up parent links until reaching the node whose parent is the root; that top
            // node is not added. The loop also stops when a parent is not cached.
            while (currentElement != null && (currentElement.ParentId != RootNode(tab.Success).Success.Id)) {
                if (!IsIgnoredNode(currentElement)) {
                    elements.Add(currentElement);
                }

                currentElement = tab.Success.GetNode(currentElement.ParentId);
            }
            // Nodes are collected from the element upwards; reversing puts the outermost ancestor
            // first.
            elements.Reverse();
            return elements.Select(e => new CefNodeRef(e.Id, e.Tag)).ToList();
        }

        /// <summary>
        /// Will once return all child nodes for content documents.
        /// </summary>
        private static IEnumerable<long> GetContentDocumentNodes(ChromeDebugProtocolClient tab, CefResult<DomNode> nodeResult) {
            // Reads Success directly; callers pass only a successful result.
            var node = nodeResult.Success;
            if (node.ContentDocument == null) {
                return NoNodeIds;
            }

            var contentDocNode = tab.GetNode(node.ContentDocument.Value);
            RequestChildrenIfNeeded(tab, contentDocNode);
            if (!contentDocNode.Children.Any()) {
                return NoNodeIds;
            }

            // Returns nothing when the content document has no cached HTML element child yet.
            var htmlNode = contentDocNode.Children.Select(c => tab.GetNode(c))
                                         .FirstOrDefault(n => n.Tag == HtmlTagId);
            if (htmlNode == null) {
                return NoNodeIds;
            }

            RequestChildrenIfNeeded(tab, htmlNode);
            // The HTML element's children, such as head and body, become the frame element's
            // children.
            return htmlNode.Children;
        }

        /// <summary>
        /// Will once return all child nodes for shadow root nodes which are document fragments.
        /// </summary>
        [SuppressMessage("NDepend", "ND1211:AvoidTooDeepNestedMethods", Justification = "evaluated seperatly for rule ND1213")]
        [SuppressMessage("NDepend", "ND1213:RemoveNestedMethods", Justification = "nested method only used here")]
        private static IEnumerable<long> GetShadowRootNodesChildren(ChromeDebugProtocolClient tab, CefResult<DomNode> nodeResult) {
            var node = nodeResult.Success;
            if (!node.ShadowRoots.Any()) {
                return NoNodeIds;
            }

            // Only shadow roots that are document fragments get their children requested; ForAll
            // runs the request for each one immediately.
            node.ShadowRoots.Select(s => tab.GetNode(s))
                .Where(s => s.Type == NodeType.DocumentFragment)
                .ForAll(s => {
                    RequestChildrenIfNeeded(tab, s);
                    return;
                });

            // The shadow roots' children are read lazily; GetElementChildren consumes them right
            // after the requests above.
            return node.ShadowRoots.Select(s => tab.GetNode(s)).SelectMany(s => s.Children);
        }

        private static void RequestChildrenIfNeeded(ChromeDebugProtocolClient tab, DomNode node) {
            // Always forwards to the endpoint; whether a request is actually sent is decided
            // there.
            tab.RequestUnresolvedChildren(node.Id);
        }

        private static CefResult<DomNode> RootNode(ChromeDebugProtocolClient tab) {
            // A missing root node becomes an error that names the tab.
            return CefResult.FromNullable(tab.GetRootNode())
                            .Or("Root node not found in tab " + tab.Id + ".");
        }

        private static CefResult<DomNode> Node(ChromeDebugProtocolClient tab, long nodeId) {
            return CefResult.FromNullable(tab.GetNode(nodeId))
                            .Or(string.Format("Node {0} not found in tab {1}.", nodeId, tab.Id));
        }

        /// <remarks>
        /// Chrome/Canary only reveal backendNodeId and requires pushNodesByBackendIdsToFrontend(backendNodeIds)
        /// to get the found nodeId. So far, but questioned (https://cs.chromium.org/chromium/src/third_party/WebKit/Source/devtools/protocol.json?type_definition=true&l=7476&rcl=d12c0fcdb3b7d0db8b596d9bfb66ec5f93787e77).
        /// Chrome/Canary just reveal an unused field nodeId.
        /// </remarks>
        private static long ResolveNodeId(ChromeDebugProtocolClient tab, JToken getNodeForLocationResult) {
            // A positive frontend nodeId is used as it is.
            var nodeId = getNodeForLocationResult.Value<long?>("nodeId").GetValueOrDefault();
            if (nodeId > 0) {
                return nodeId;
            }

            var backendNodeId = getNodeForLocationResult.Value<long?>("backendNodeId").GetValueOrDefault();
            // Neither id is usable, so 0 signals failure to the caller.
            if (backendNodeId <= 0) {
                return 0;
            }

            // The document is requested first because the protocol only assigns frontend node ids
            // after the document has been fetched; the push then converts the backend id into a
            // frontend nodeId.
            tab.GetRootNode();
            var pushNodesResult = tab.Send("DOM.pushNodesByBackendIdsToFrontend",
                "backendNodeIds", new long[] { backendNodeId });
            if (pushNodesResult.IsError) {
                return 0;
            }
            // A missing or empty nodeIds array yields 0.
            return pushNodesResult.Success.Value<JArray>("nodeIds")?.FirstOrDefault()?.Value<long>() ?? 0;
        }

        private static CefResult<Point> GetScrollOffset(ChromeDebugProtocolClient tab) {
            var root = RootNode(tab);
            if (root.IsError) return root.ToErrorOf<Point>();

            // The page returns "scrollX;scrollY", for example "0;300", which ParsePosition turns
            // into a point.
            var xY = root.Success.RuntimeObject
                         .Invoke(@"
                function(){
                    return window.scrollX + ';' + window.scrollY
                }", returnByValue: true);

            if (xY.IsError || xY.Success == null) {
                return CefResult.Error<Point>("Failed to get result from window.scrollX; window.scrollY in GetScrollOffset");
            }

            return CefResult.FromNullable(ParseUtil.ParsePosition(xY.Success.Value<string>("value")));
        }

        private CefResult<DomNode> WaitForNodeToBeCached(ChromeDebugProtocolClient tab, long foundNodeId) {
            // Retry.Do is given a 100 ms interval, a count of 3 and success of the lookup as the
            // stop condition; callers treat an AggregateException from it as the node never
            // appearing.
            return Retry.Do(() => Node(tab, foundNodeId), TimeSpan.FromMilliseconds(100), 3, r => r.IsSuccess);
        }

        private CefResult<CefUnit> IsDebuggerClientStarted() {
            if (devToolsClient.Count == 0) {
                return CefResult.Error<CefUnit>(CefErrorType.NotStarted);
            }

            return CefResult.Unit();
        }

        private CefResult<CefUnit> IsDebuggerClientConnected() {
            // Connected means at least one connector knows at least one tab endpoint.
            if (!devToolsClient.SelectMany(e => e.Endpoints).Any()) {
                return CefResult.Error<CefUnit>(CefErrorType.NotConnected);
            }

            return CefResult.Unit();
        }

        private CefResult<ChromeDebugProtocolClient> Tab(string tabId) {
            // Connectors are searched in list order, and the first one that knows the tab id wins.
            foreach (var connector in devToolsClient) {
                var endpoint = connector.GetEndpointById(tabId);
                if (endpoint != null) {
                    return CefResult.FromNullable(endpoint);
                }
            }
            return CefResult.Error<ChromeDebugProtocolClient>("Tab " + tabId + " not found.");
        }

        private CefResult<CefUnit> TryStartDebuggerClient(int[] ports) {
            // A null or empty port list fails immediately, which lets StartDebuggerClient's OrElse
            // fall back to the next search.
            if (ports == null || ports.Length == 0) {
                return CefResult.Error<CefUnit>(CefErrorType.Fail,
                    "Cannot start debugger client without any known port.");
            }

            // One invalid port rejects the whole list before anything is opened, and the message
            // lists all invalid ports.
            if (ports.Any(p => !CefHostUtil.IsValidDebuggerPort(p))) {
                var invalidPorts = string.Join(",", ports.Where(p => !CefHostUtil.IsValidDebuggerPort(p)));
                return CefResult.Error<CefUnit>(CefErrorType.Fail,
                    "Ports array contains invalid debugger port: " + invalidPorts);
            }

            var exceptions = new List<KeyValuePair<int, Exception>>();
            foreach (int port in ports) {
                // Ports that already have a connector are skipped, so a repeated start keeps the
                // existing connections.
                if (devToolsClient.Any(e => e.Port == port)) {
                    continue;
                }

                log.Info(string.Format("StartDebuggerClient on port: {0}", port));
                var discoverer = discovererFactory.CreateDiscoverer(port);
                var connector = new ChromeDebugProtocolClientConnector(discoverer, clientFactory, port);
                try {
                    // A connector is only kept when its first endpoint update succeeds; a failing
                    // port is recorded and the loop continues with the next one.
                    connector.UpdateTabEndpoints();
                    devToolsClient.Add(connector);
                }
                catch (AggregateException ae) when (ae.Flatten().InnerExceptions.Count == 1) {
                    exceptions.Add(KeyValuePair.From(port, ae.Flatten().InnerException));
                }
                catch (AggregateException ae) {
                    exceptions.Add(KeyValuePair.From(port, (Exception)ae.Flatten()));
                }
                catch (Exception e) {
                    exceptions.Add(KeyValuePair.From(port, e));
                }
            }

            // Success depends on any connector existing, including ones from earlier calls: ports
            // [9222, 9223] where only 9223 fails still return Unit and drop 9223's exception.
            if (devToolsClient.Count > 0) {
                return CefResult.Unit();
            }

            // The error lists the failed ports, then each exception separated by a blank line.
            var portsWithExceptions = string.Join(",", exceptions.Select(x => x.Key));
            var separator = Environment.NewLine + Environment.NewLine;
            var exceptionMessages = string.Join(separator, exceptions.Select(x => x.Value));
            var errorMessage = $"Could not start Debug Protocol Client on port(s): {portsWithExceptions}{separator}{exceptionMessages}";
            return CefResult.Error<CefUnit>(CefErrorType.Fail, errorMessage);
        }

        private CefResult<CefUnit> TryRestartDebuggerClient(int[] ports) {
            // Stopping first clears the mapping and disposes every connector, so the start begins
            // from an empty list and opens all given ports again.
            StopDebuggerClientInternal();
            return TryStartDebuggerClient(ports);
        }

        private CefResult<CefUnit> StopDebuggerClientInternal() {
            // The mapping is cleared before the connectors are disposed, so no entry is left
            // pointing at a closed endpoint.
            using (var scope = tabWindowMapping.Access()) {
                scope.Value.Clear();
            }
            if (devToolsClient != null) {
                // Each connector is disposed before the list is cleared, so
                // IsDebuggerClientStarted reports NotStarted afterwards.
                foreach (var client in devToolsClient) {
                    client.Dispose();
                }

                devToolsClient.Clear();
            }

            return CefResult.Unit();
        }
    }
}
