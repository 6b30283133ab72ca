/*
 * Keeps a local copy of a browser tab's DOM in step with the tab over the Chrome DevTools
 * Protocol, and gives callers blocking request and response access to that tab. The constructor
 * subscribes to connection notifications and enables the DOM and CSS domains. GetRootNode then
 * pulls DOM.getDocument once, and CreateNode together with UpdateDescendantNodes turns the
 * returned JSON tree into DomNode objects stored in DomState. Afterwards, DOM.* notifications
 * arriving through ProcessNotification patch that state in place. RequestUnresolvedChildren asks
 * for collapsed child lists and briefly waits for the matching DOM.setChildNodes event, and Send
 * reconnects and reloads the document when it meets a NotConnected error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Drawing;
using System.Threading.Tasks;
using NLog;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using WebSocketSharp;
using Logger = NLog.Logger;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class ChromeDebugProtocolClient : IDisposable
    {
        /// <summary>
        /// Parent id given to the document root created in UpdateDocument, since the root has no
        /// parent node.
        /// </summary>
        private const long NodeIdNone = 0;
        private static readonly Logger log = LoggerFactory.Get();

        /// <summary>
        /// The default timeout used for <see cref="Send"/> methods.
        /// </summary>
        private static readonly TimeSpan SyncResponseTimeout = TimeSpan.FromSeconds(3);

        private readonly ITabConnection tabConnection;
        private readonly DomState domState;
        /// <summary>
        /// Maps a node id to the completion source that RequestUnresolvedChildren waits on; the
        /// DOM.setChildNodes handler completes it after storing the children, so concurrent callers
        /// for the same node can share one protocol request.
        /// </summary>
        private readonly ConcurrentDictionary<long, TaskCompletionSource<bool>> outstandingChildResolveRequests;

        /// <summary>
        /// False until UpdateDocument has built a tree; GetRootNode uses it to fetch the document
        /// lazily, and a reconnect or DOM.documentUpdated sets it back to false.
        /// </summary>
        private bool rootNodeResolved = false;
        private TabPage tabPage;

        public ChromeDebugProtocolClient(TabPage tabPage) :
            this(tabPage, new WebSocketTabConnection(tabPage.Id, new WebSocketSharpFactory().Create(tabPage.WebSocketDebuggerUrl.Replace("localhost", "127.0.0.1"))))
        {
        }

        /// <summary>
        /// The notification handler is attached before the domains are enabled, so notifications
        /// that follow DOM.enable already reach ProcessNotification.
        /// </summary>
        internal ChromeDebugProtocolClient(TabPage tabPage, ITabConnection connection)
        {
            this.tabConnection = connection;
            this.tabConnection.CommandReceived += ProcessNotification;
            this.domState = new DomState(this);
            this.outstandingChildResolveRequests = new ConcurrentDictionary<long, TaskCompletionSource<bool>>();
            this.tabPage = tabPage;

            StartupDebugDomains();
        }

        internal bool IsAlive => tabConnection.IsAlive;

        internal WebSocketState State => tabConnection.State;

        internal TabPage ChromiumTabPage => this.tabPage;
        internal string Id => tabPage.Id;

        public void Dispose()
        {
            // Unsubscribes before disposing, so no further notification is handled against a
            // connection that is being torn down.
            tabConnection.CommandReceived -= ProcessNotification;
            tabConnection.Dispose();
        }

        /// <summary>
        /// Swaps in newer tab metadata, which Id and ChromiumTabPage then read; the open connection
        /// and the DOM copy are kept.
        /// </summary>
        internal void Update(TabPage tab)
        {
            this.tabPage = tab;
        }

        /// <summary>
        /// The first call, and the first call after a reconnect or DOM.documentUpdated,
        /// synchronously fetches the whole document; if that fetch fails, the result is whatever
        /// DomState holds for its current root id, which may be null.
        /// </summary>
        internal DomNode GetRootNode()
        {
            if (!rootNodeResolved)
                UpdateDocument();
            return domState.GetRootNode();
        }

        internal DomNode GetNode(long id)
        {
            return domState.GetNode(id);
        }

        internal DomNode GetNodeByUid(string uidValue)
        {
            return domState.GetNodeByHtmlId(uidValue);
        }

        /// <summary>
        /// Returns false when the node is unknown or has no positive pending child count, and true
        /// once a request was sent or joined, even if the 50 ms wait ended before the children
        /// arrived.
        /// </summary>
        internal bool RequestUnresolvedChildren(long id)
        {
            DomNode node = GetNode(id);
            if (node == null)
                return false;

            if (!node.UnresolvedChildrenCount.HasValue || node.UnresolvedChildrenCount.Value <= 0)
                return false;

            // check whether the subtree was already pulled by another thread
            // some applications (e.g. HTML via RSCEF with Qt WebEngine) may produce a lot of frames, that may issue a lot of "child count updates" 
            // request all child nodes of one of these events, the dictionary acts like a deferring mechanism (for the parent node events) and scales really well

            bool isNew = false;
            // isNew becomes true when this call's factory ran, and such a caller sends
            // DOM.requestChildNodes; a caller that finds an existing entry only waits on that
            // entry's task.
            var waitForRefreshCompleted = outstandingChildResolveRequests.GetOrAdd(node.Id, _ =>
            {
                isNew = true;
                return new TaskCompletionSource<bool>();
            });

            try
            {
                // Depth 1 asks only for direct children; any of them that have their own children
                // are stored with a childNodeCount as unresolved count, which
                // UpdateDescendantNodes records.
                if (isNew)
                    Send("DOM.requestChildNodes", "nodeId", id, "depth", 1);

                // if the changes take more than 50ms, just access them, we can deal with that
                waitForRefreshCompleted.Task.Wait(TimeSpan.FromMilliseconds(50));
            }
            finally
            {
                // allow updates as soon as the data arrives
                outstandingChildResolveRequests.TryRemove(node.Id, out _);
            }
            return true;
        }

        internal CefResult<JToken> Evaluate(string expression)
        {
            return Send("Runtime.evaluate", "expression", expression);
        }

        /// <summary>
        /// Blocks the calling thread for at most SyncResponseTimeout, three seconds. A protocol
        /// error comes back as an error result. A NotConnected error, if reconnecting succeeds,
        /// also triggers a full document reload, and the caller then gets the error (reconnected)
        /// instead of a retried result.
        /// </summary>
        internal CefResult<JToken> Send(string method, params object[] parameters)
        {
            Task<CefResult<JObject>> responseTask = tabConnection.Send(method, parameters);
            if (responseTask.Wait(SyncResponseTimeout))
            {
                if (responseTask.Result.IsError)
                {
                    log.Debug("RESPONSE:{0}", responseTask.Result.Error);
                    if (responseTask.Result.Error?.Error == CefErrorType.NotConnected
                        && tabConnection.Connect().IsSuccess)
                    {
                        // we don't really know if the tab was replaced, e.g. refreshed, or the target replaced the url, e.g. to https ...
                        // we can't reset all the state since callers may need to react to the "disconnect" event first
                        rootNodeResolved = false;
                        // Runs inside Send, so UpdateDocument's own DOM.getDocument request is a
                        // nested Send over the new connection.
                        UpdateDocument();

                        return CefResult.Error<JToken>("(reconnected)");
                    }
                    return responseTask.Result.ToErrorOf<JToken>();
                }
                // The whole response is serialized to indented JSON only when the global threshold
                // is Trace; otherwise just the method name is logged.
                if (NLog.LogManager.GlobalThreshold == NLog.LogLevel.Trace)
                    log.Trace("RESPONSE:{0}", responseTask.Result.Success?.ToString(Formatting.Indented));
                else
                    log.Debug("RESPONSE to {0} received", method);
                return CefResult.Ok<JToken>(responseTask.Result.Success);
            }
            log.Debug("RESPONSE to {0} (timed out)", method);
            return CefResult.Error<JToken>("(timed out)");
        }

        /// <summary>
        /// Variant of Send that does not block: it returns at once, and the response is only logged
        /// from a continuation, never returned to the caller.
        /// </summary>
        internal void Post(string method, params object[] parameters)
        {
            tabConnection.Send(method, parameters).ContinueWith(t =>
            {
                if (t.IsCompleted)
                {
                    if (NLog.LogManager.GlobalThreshold == NLog.LogLevel.Trace)
                        log.Trace("RESPONSE (not awaited):{0}", t.Result.Success?.ToString(Formatting.Indented));
                    else
                        log.Debug("RESPONSE (not awaited) received");
                }
            });
        }

        /// <summary>
        /// Fetches the root with DOM.getDocument and stores the tree it contains; nodes whose
        /// children are absent from the response keep childNodeCount as their unresolved count, to
        /// be fetched later by RequestUnresolvedChildren. It does not clear DomState itself; the
        /// DOM.documentUpdated handler resets it first.
        /// </summary>
        internal void UpdateDocument()
        {
            CefResult<JToken> documentResponse = Send("DOM.getDocument");
            if (documentResponse.IsError)
            {
                log.Warn(string.Format("Failed to get document: {0}", documentResponse.Error.Value));
                // rootNodeResolved stays false here, so the next GetRootNode call tries again.
                return;
            }
            JObject document = (documentResponse.Success as JObject)?.Value<JObject>("root");
            if (document == null)
            {
                log.Info("Received incomplete document.");
                return;
            }

            DomNode root = CreateNode(NodeIdNone, document);

            domState.SetRootNode(root);
            UpdateDescendantNodes(document, root);

            // Set only after the whole tree is stored, so an early return or exception above
            // leaves the next GetRootNode call to retry.
            rootNodeResolved = true;
        }

        /// <summary>
        /// Returns window.innerWidth, read through the root node's JavaScript object, as a float;
        /// null when there is no root, the call fails, or the value does not parse.
        /// </summary>
        internal float? GetZoom()
        {
            DomNode rootNode = GetRootNode();
            if (rootNode == null) return null;
            // With returnByValue true, the result carries the number itself under value instead of
            // a remote object reference.
            CefResult<JToken> widthResult = rootNode.RuntimeObject.Invoke("function(){return window.innerWidth;}", true);
            if (widthResult.IsError)
                return null;
            return ParseUtil.TryParseFloat(widthResult.Success?.Value<string>("value"));
        }

        /// <summary>
        /// Returns null for combinations of framework and host flavor where no document rectangle
        /// is computed: QtWebEngine always, CefSharp or WebView2 under WPF, and DotNetBrowser under
        /// WinForms or WPF. For example, DotNetBrowser with a null flavor falls through to the
        /// strategy lookup.
        /// </summary>
        internal Rectangle? GetDocumentWindowRect(CefFramework framework, ReplaceSourceFlavor? sourceFlavor)
        {
            // we don't encode positions of the inner documents, size of the document window is required
            if (framework == CefFramework.QtWebEngine)
                return null;
            // frame resize values for WPF are missing (CefSharp + DotNetBrowser(?))
            if (framework == CefFramework.CefSharp || framework == CefFramework.WebView2)
            {
                if (sourceFlavor == ReplaceSourceFlavor.Wpf)
                    return null;
            }
            
            // DotNetBrowser also requires the frame adjustment for WTL but not for.NET
            if (framework == CefFramework.DotNetBrowser)
            {
                if (sourceFlavor == ReplaceSourceFlavor.WinForms || sourceFlavor == ReplaceSourceFlavor.Wpf)
                    return null;
            }

            return GetDocumentWindowRectInternal(framework, sourceFlavor);
        }

        /// <summary>
        /// Picks the strategy that FrameworkStrategyFactory creates for the framework and flavor
        /// and measures the rectangle from the root node; null if no root is available.
        /// </summary>
        internal Rectangle? GetDocumentWindowRectInternal(CefFramework framework, ReplaceSourceFlavor? sourceFlavor = null)
        {
            DomNode rootNode = this.GetRootNode();
            if (rootNode == null) return null;

            return FrameworkStrategyFactory.Instance
                .Create(framework, sourceFlavor)
                .GetDocumentRectangle(rootNode);
        }

        /// <summary>
        /// Lets RuntimeObject register a newly resolved objectId so DomState can map it back to its
        /// node.
        /// </summary>
        internal void OnRuntimeIdAdded(string newObjectId, DomNode node)
        {
            domState.OnRuntimeIdAdded(newObjectId, node);
        }

        /// <summary>
        /// Attributes arrive as one flat array of alternating names and values, and this method
        /// pairs them into a case-insensitive dictionary. For example, [id, main, Class, x] yields
        /// id=main and Class=x, and a lookup for class finds x. A missing or empty array gives
        /// null.
        /// </summary>
        private static Dictionary<string, string> GetAttributes(JToken nodeData)
        {
            JArray attributes = nodeData.Value<JArray>("attributes");
            if (attributes == null || attributes.Count == 0)
                return null;

            var attributesDictionary = new Dictionary<string, string>(attributes.Count / 2, StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < attributes.Count - 1; i += 2)
            {
                string nameToken = attributes[i].ToString();
                string valueToken = attributes[i + 1].ToString();
                attributesDictionary.Add(nameToken, valueToken);
            }

            return attributesDictionary;
        }

        /// <summary>
        /// Reads only the node's own fields; children, shadow roots, pseudo-elements and content
        /// documents are attached afterwards by UpdateDescendantNodes.
        /// </summary>
        private DomNode CreateNode(long parentNodeId, JToken nodeData)
        {
            return new DomNode(this,
                               nodeData.Value<long>("nodeId"),
                               parentNodeId,
                               (NodeType)nodeData.Value<int>("nodeType"),
                               nodeData.Value<string>("nodeName"),
                               nodeData.Value<string>("nodeValue"),
                               GetAttributes(nodeData),
                               nodeData.Value<int?>("childNodeCount")
            );
        }

        /// <summary>
        /// Creates and stores a node for each array entry under the given parent, recursing into
        /// each one's descendants, and returns the new ids in array order; the caller decides
        /// whether they become children, shadow roots, or stay unlinked.
        /// </summary>
        private IEnumerable<long> AddNodesWithParentFromJson(DomNode parentNode, JArray childrenList)
        {
            var nodes = new List<long>(childrenList.Count);

            foreach (JToken child in childrenList)
            {
                DomNode childNode = CreateNode(parentNode.Id, child);

                domState.AddNode(childNode);

                nodes.Add(childNode.Id);
                UpdateDescendantNodes(child, childNode);
            }

            return nodes;
        }

        /// <summary>
        /// Attaches the nested parts of one JSON node. Children replace the child list, and when
        /// the list is absent or empty, childNodeCount is recorded as unresolved instead. Shadow
        /// roots replace the shadow list, pseudo-elements are stored in DomState but linked to no
        /// list, and a frame's contentDocument is stored as a node of its own.
        /// </summary>
        private void UpdateDescendantNodes(JToken jsonChild, DomNode node)
        {
            JArray childrenList = jsonChild.Value<JArray>("children");
            if (childrenList?.Count > 0)
            {
                IEnumerable<long> childNodes = AddNodesWithParentFromJson(node, childrenList);
                node.ReplaceChildren(childNodes);
            }
            else
            {
                // count of child nodes is only available, if the list is not directly retrieved.
                int? childNodeCount = jsonChild.Value<int?>("childNodeCount");
                // Every caller passes a node just built by CreateNode, whose child list is still
                // empty, so the setter's check for existing children does not throw here.
                if (childNodeCount.HasValue)
                    node.UnresolvedChildrenCount = childNodeCount;
            }

            JArray shadowRootList = jsonChild.Value<JArray>("shadowRoots");
            if (shadowRootList?.Count > 0)
            {
                IEnumerable<long> shadowRootNodes = AddNodesWithParentFromJson(node, shadowRootList);
                node.ReplaceShadowRoots(shadowRootNodes);
            }

            JArray pseudoElementList = jsonChild.Value<JArray>("pseudoElements");
            if (pseudoElementList?.Count > 0)
            {
                AddNodesWithParentFromJson(node, pseudoElementList);
            }

            // Only the frame document node itself is stored and linked; its nested JSON is not
            // walked here.
            JToken contentDocument = jsonChild.SelectToken("contentDocument", false);
            if (contentDocument != null)
            {
                var frameDocument = CreateNode(node.Id, contentDocument);
                domState.AddNode(frameDocument);
                node.ContentDocument = frameDocument.Id.ToOpt();
            }
        }

        /// <summary>
        /// Runs from the constructor; enabling the DOM domain is what makes the browser send the
        /// DOM.* notifications handled in ProcessNotification.
        /// </summary>
        private void StartupDebugDomains()
        {
            try
            {
                Send("DOM.enable");
                Send("CSS.enable");
            }
            catch
            {
                // errors are ignored, since they occur for already active domains
            }
        }

        /// <summary>
        /// Runs on the connection's event thread, alongside callers of the query methods. Methods
        /// not listed are ignored, and each case reads its parameters and forwards the change to
        /// DomState, which skips node ids it does not know.
        /// </summary>
        private void ProcessNotification(object sender, CommandEventArgs e)
        {
            if (NLog.LogManager.GlobalThreshold == NLog.LogLevel.Trace)
                log.Trace("NOTIFICATION '" + e.Method + "'\r\n" + e.Parameters?.ToString(Formatting.Indented));
            else
                log.Debug("NOTIFICATION '" + e.Method + "'");
            switch (e.Method)
            {
                case "DOM.documentUpdated":
                    // A document update makes every known node id invalid, so the cache is cleared
                    // before the new document is fetched.
                    domState.Reset();
                    rootNodeResolved = false;
                    UpdateDocument();
                    return;

                case "DOM.childNodeCountUpdated":
                    long childNodeCountNodeId = e.Parameters.Value<long>("nodeId");
                    int childNodeCount = e.Parameters.Value<int>("childNodeCount");
                    domState.UpdateChildNodeCount(childNodeCountNodeId, childNodeCount);
                    return;

                // Answer to DOM.requestChildNodes: the delivered children replace the parent's
                // list, and then a waiting RequestUnresolvedChildren call, if its entry is still
                // present, is released.
                case "DOM.setChildNodes":
                    long parentNodeIdProperties = e.Parameters.Value<long>("parentId");
                    JArray childNodeData = e.Parameters.Value<JArray>("nodes");

                    // no updates to the child node counter required
                    DomNode parentNode = domState.GetNode(parentNodeIdProperties);
                    // For an unknown parent nothing is stored, and a waiting
                    // RequestUnresolvedChildren call returns once its 50 ms wait ends.
                    if (parentNode == null)
                        break;
                    IEnumerable<long> childNodesProperties = AddNodesWithParentFromJson(parentNode, childNodeData);
                    parentNode.ReplaceChildren(childNodesProperties);

                    // Completed only after the children are stored, so a released waiter already
                    // sees them.
                    if (outstandingChildResolveRequests.TryGetValue(parentNodeIdProperties, out TaskCompletionSource<bool> refreshCompletionSource))
                        refreshCompletionSource.SetResult(true);

                    break;

                // A previousNodeId of 0 puts the new node first in the parent's list, as handled
                // in DomNode.InsertChildAfterSibling.
                case "DOM.childNodeInserted":
                    long parentNodeId = e.Parameters.Value<long>("parentNodeId");
                    long previousNodeId = e.Parameters.Value<long>("previousNodeId");
                    JObject childJson = e.Parameters.Value<JObject>("node");

                    DomNode newChildNode = CreateNode(parentNodeId, childJson);
                    domState.InsertChildNodeAfterSibling(parentNodeId, previousNodeId, newChildNode);
                    UpdateDescendantNodes(childJson, newChildNode);
                    return;

                // RemoveNode also drops every stored descendant and unlinks the node from its
                // parent.
                case "DOM.childNodeRemoved":
                    long deletedNodeId = e.Parameters.Value<long>("nodeId");
                    domState.RemoveNode(deletedNodeId);
                    return;

                case "DOM.attributeModified":
                    long updateNodeId = e.Parameters.Value<long>("nodeId");
                    string updateAttributeName = e.Parameters.Value<string>("name");
                    string updateAttributeValue = e.Parameters.Value<string>("value");
                    // A class change can alter computed style, so the node's cached styles are
                    // dropped before the attribute value is updated.
                    if (updateAttributeName == "class" || updateAttributeName == "className")
                        domState.InvalidateStyle(updateNodeId);
                    domState.UpdateAttribute(updateNodeId, updateAttributeName, updateAttributeValue);
                    return;

                case "DOM.attributeRemoved":
                    long removedAttributeNodeId = e.Parameters.Value<long>("nodeId");
                    string removedAttributeName = e.Parameters.Value<string>("name");
                    domState.RemoveAttribute(removedAttributeNodeId, removedAttributeName);
                    return;

                case "DOM.characterDataModified":
                    long contentsChangedNodeId = e.Parameters.Value<long>("nodeId");
                    string newValue = e.Parameters.Value<string>("characterData");
                    domState.UpdateTextValue(contentsChangedNodeId, newValue);

                    return;
                case "DOM.inlineStyleInvalidated":

                    // These events are sent for "<node> inside <frame>" when a frame changes size
                    // if these events would not be handled, driver sometimes reports (stale) html document
                    // which wasn't loaded yet (e.g. 0x0)
                    JArray ids = e.Parameters.Value<JArray>("nodeIds");
                    // Each listed node only loses its cached computed styles, which are fetched
                    // again on its next EnsureStylesAvailable call.
                    foreach (JToken idToken in ids)
                    {
                        long itemId = idToken.ToObject<long>();
                        domState.InvalidateStyle(itemId);
                    }

                    break;
            }
        }
    }
}
