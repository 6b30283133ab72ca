using System;
using System.Linq;
using System.Collections.Concurrent;
using NLog;
using Ranorex.Common.Extensions;
using Ranorex.Core;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// <para>
    /// The in-memory version of the DOM, including an extended node structure and additional conveniences.
    /// The client (Ranorex driver in this case) will construct it's own version based on these sources:
    /// </para>
    /// <para>
    /// - By introspecting the document root in-depth (which applies to the connected part of the DOM,
    /// which includes all of the document's nodes).</para>
    /// <para>
    /// - <a target="_blank" href="https://chromedevtools.github.io/devtools-protocol/tot/DOM#events">By additional events being sent to the client,
    /// that indicate changes in the document (or any relevant part of it) at runtime.</a> The client will then reflect these changes in the in-memory DOM model.</para>
    /// <para>
    /// - By observing the user (indirectly confirmed by the browser) performing actions in the browser window
    /// which affects the DOM (e.g. scrolls into an embedded frame, resulting in the client request to resolve the yet unresolved child nodes).
    /// </para>
    /// </summary>
    internal sealed class DomState
    {
        /// <summary>
        /// Node name the protocol gives document nodes.
        /// </summary>
        internal const string DocumentTagId = "#document";

        private static readonly Logger log = LoggerFactory.Get();

        /// <summary>
        /// Both maps are concurrent because protocol notifications arrive on the connection's
        /// thread while callers read the tree.
        /// </summary>
        private readonly ConcurrentDictionary<long, DomNode> nodeCache;
        private readonly ConcurrentDictionary<string, DomNode> nodeCacheByRuntime;

        /// <summary>
        /// Replaced by SetRootNode whenever a document is loaded.
        /// </summary>
        private long rootNodeId = 1;

        public DomState(ChromeDebugProtocolClient owner)
        {
            this.nodeCache = new ConcurrentDictionary<long, DomNode>();
            // Runtime object ids are matched case-insensitively.
            this.nodeCacheByRuntime = new ConcurrentDictionary<string, DomNode>(StringComparer.OrdinalIgnoreCase);
        }

        public DomNode GetRootNode()
        {
            return nodeCache.TryGet(rootNodeId);
        }

        public DomNode GetNode(long id)
        {
            return nodeCache.TryGet(id);
        }

        public DomNode GetNodeByRuntimeId(string objectId)
        {
            return nodeCacheByRuntime.TryGet(objectId);
        }

        public DomNode GetNodeByHtmlId(string uidValue)
        {
            // Linear scan over every cached node. With several matches, which one is returned is
            // not defined.
            return nodeCache.Values.FirstOrDefault(node => node.GetAttributeValue("id") == uidValue);
        }

        /// <summary>
        /// Drops only the cached nodes. Their browser-side runtime objects are not released here.
        /// </summary>
        public void Reset()
        {
            nodeCache.Clear();
            nodeCacheByRuntime.Clear();
        }

        public void AddNode(DomNode node)
        {
            // TryAdd keeps an existing node with the same id, so a re-sent node does not replace
            // the cached one.
            nodeCache.TryAdd(node.Id, node);
        }

        public void RemoveNode(long nodeId)
        {
            DomNode parentNode = GetNode(nodeId);
            if (parentNode == null)
                return;

            // Disposing the node releases its runtime object after the maps are cleaned.
            using (parentNode)
            {
                // Order: runtime index entry, then subtree, then the parent's child list, then the
                // node itself. The node must still be cached when its parent is looked up.
                this.RemoveByRuntimeId(parentNode);
                this.RemoveAllDescendants(parentNode);
                this.GetNode(parentNode.ParentId)?.RemoveChildById(parentNode.Id);
                // A missing entry or a different instance means another thread changed the cache
                // during removal. This is only logged.
                if (!nodeCache.TryRemove(parentNode.Id, out var removedNode) || removedNode != parentNode)
                    log.Warn("Removing node encountered inconsistent state.");
            }
        }

        public void UpdateChildNodeCount(long nodeId, int childNodeCount)
        {
            DomNode parentNode = GetNode(nodeId);
            if (parentNode == null)
                return;

            // Throws if the parent already holds a resolved children list.
            parentNode.UnresolvedChildrenCount = childNodeCount;
        }

        public void InsertChildNodeAfterSibling(long parentNodeId, long previousSiblingId, DomNode newChildNode)
        {
            DomNode parentNode = GetNode(parentNodeId);
            if (parentNode == null)
                return;

            // A node with an id already cached is kept, but the id is still inserted into the
            // parent's list.
            this.nodeCache.TryAdd(newChildNode.Id, newChildNode);
            parentNode.InsertChildAfterSibling(previousSiblingId, newChildNode.Id);
        }

        public void UpdateAttribute(long nodeId, string name, string value)
        {
            DomNode node = GetNode(nodeId);
            if (node == null)
                return;

            // Throws if the node was created without attributes? No: the DomNode constructor
            // always supplies a dictionary, so this index set is valid.
            node.Attributes[name] = value;
        }

        public void RemoveAttribute(long nodeId, string name)
        {
            DomNode node = GetNode(nodeId);
            if (node == null)
                return;

            node.Attributes.Remove(name);
        }

        public void UpdateTextValue(long nodeId, string value)
        {
            DomNode node = GetNode(nodeId);
            if (node == null)
                return;

            node.Value = value;
        }

        public void InvalidateStyle(long nodeId)
        {
            DomNode domNode = GetNode(nodeId);
            if (domNode == null)
            {
                log.Info(nameof(InvalidateStyle) + ": " + "Unknown node: " + nodeId);
                return;
            }
            domNode.InvalidateStyles();
        }

        public void SetRootNode(DomNode rootNode)
        {
            this.rootNodeId = rootNode.Id;
            this.AddNode(rootNode);
        }

        internal void OnRuntimeIdAdded(string newObjectId, DomNode node)
        {
            this.nodeCacheByRuntime.TryAdd(newObjectId, node);
        }

        /// <summary>
        /// Each descendant is unindexed and disposed before its own children are walked. Ids
        /// already absent from the cache are skipped together with their subtree.
        /// </summary>
        private void RemoveAllDescendants(DomNode removedNode)
        {
            removedNode.Dispose();
            foreach (long child in removedNode.Children)
            {
                if (nodeCache.TryRemove(child, out var childNode))
                {
                    this.RemoveByRuntimeId(childNode);
                    this.RemoveAllDescendants(childNode);
                }
            }
        }

        private void RemoveByRuntimeId(DomNode childNode)
        {
            // Checked first so that removal never resolves a runtime object just to learn its id.
            if (childNode.HasRuntimeObject)
                nodeCacheByRuntime.TryRemove(childNode.RuntimeObject.ObjectId, out _);
        }
    }
}
