/*
 * Holds one copied DOM node: its protocol id, parent id, tag, value and attributes, plus ordered
 * id lists of children and shadow roots that are looked up through the owning client. A child list
 * is either known or stands as an unresolved count, and every edit to the list clears that count.
 * Computed styles and the JavaScript object behind the node are fetched from the tab lazily
 * through the owner and kept until invalidated or disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class DomNode : IDisposable
    {
        /// <summary>
        /// Created on first access to RuntimeObject; HasRuntimeObject and Dispose check
        /// IsValueCreated, so nodes never used from script cause no protocol call.
        /// </summary>
        private readonly Lazy<RuntimeObject> runtimeObject;
        private readonly List<long> children = new List<long>();
        private readonly List<long> shadowRoots = new List<long>();

        /// <summary>
        /// Number of children the browser reported but has not yet sent; null once a child list is
        /// known.
        /// </summary>
        private int? unresolvedChildrenCount;

        public DomNode(ChromeDebugProtocolClient owner, long id, long parentId, NodeType type, string tag, string value,
            Dictionary<string, string> attributes, int? childrenCount)
        {
            this.runtimeObject = new Lazy<RuntimeObject>(() => new RuntimeObject(this, owner));

            this.Owner = owner;
            this.ParentId = parentId;
            this.Id = id;
            this.Tag = tag;
            this.Type = type;
            // When nodeValue is null or empty, the value attribute is used instead, if one exists.
            this.Value = string.IsNullOrEmpty(value) ? attributes?.TryGet("value") : value;
            this.Attributes = attributes ?? new Dictionary<string, string>();

            this.unresolvedChildrenCount = childrenCount;
        }

        public ChromeDebugProtocolClient Owner { get; }
        public long ParentId { get; }
        public long Id { get; }
        public string Tag { get; }
        public NodeType Type { get; }
        public string Value { get; set; }
        public Dictionary<string, string> Attributes { get; }
        public IEnumerable<long> Children => children;
        public IEnumerable<long> ShadowRoots => shadowRoots;

        public int? UnresolvedChildrenCount
        {
            get { return this.unresolvedChildrenCount; }
            set
            {
                // A count may only be set while the child list is empty; ReplaceChildren,
                // RemoveChildById and InsertChildAfterSibling set it to null first, which the
                // check always allows.
                if (value.HasValue && this.children.Count > 0)
                    throw new InvalidOperationException("A resolved children list already exists, updates to list required.");

                this.unresolvedChildrenCount = value;
            }
        }

        public Opt<long> ContentDocument { get; internal set; }
        public Dictionary<string, string> CachedStyles { get; private set; }

        public bool HasRuntimeObject => runtimeObject.IsValueCreated;

        public RuntimeObject RuntimeObject => runtimeObject.Value;

        public void ReplaceShadowRoots(IEnumerable<long> children)
        {
            this.shadowRoots.Clear();
            this.shadowRoots.AddRange(children);
        }

        public void ReplaceChildren(IEnumerable<long> children)
        {
            this.UnresolvedChildrenCount = null;

            this.children.Clear();
            this.children.AddRange(children);
        }

        public void RemoveChildById(long childId)
        {
            this.UnresolvedChildrenCount = null;
            this.children.Remove(childId);
        }

        public void InsertChildAfterSibling(long sibling, long childId)
        {
            this.UnresolvedChildrenCount = null;

            // A sibling of 0 gives index -1, so the child goes to position 0. For children [5,7]
            // and sibling 5, IndexOf gives 0 and the new id lands at index 1, giving [5,new,7]. A
            // sibling id not in the list also yields -1 and inserts at the front.
            int insertAfter = sibling == 0 ? -1 : this.children.IndexOf(sibling);

            this.children.Insert(insertAfter + 1, childId);
        }

        public override string ToString()
        {
            return "DomNode" + " " + "{ id = " + this.Id + ", tag = " + this.Tag + " }";
        }

        /// <summary>
        /// Sends CSS.getComputedStyleForNode when nothing is cached or fresh is true; on a protocol
        /// error the previous cache, possibly null, stays. Style names pass through
        /// WebUtil.FixStyleName, and a later duplicate name overwrites an earlier one.
        /// </summary>
        public void EnsureStylesAvailable(bool fresh)
        {
            if (this.CachedStyles == null || fresh)
            {
                CefResult<JToken> result = Owner.Send("CSS.getComputedStyleForNode", "nodeId", Id);
                if (result.IsError)
                    return;
                JArray rawStyles = result.Success.Value<JArray>("computedStyle");
                var transformedStyles = new Dictionary<string, string>(rawStyles.Count, StringComparer.Ordinal);
                foreach (JToken rawStyle in rawStyles)
                {
                    string name = WebUtil.FixStyleName(rawStyle.Value<string>("name"));
                    transformedStyles[name] = rawStyle.Value<string>("value");
                }
                CachedStyles = transformedStyles;
            }
        }

        /// <summary>
        /// The attribute lookup is case-insensitive through the attributes dictionary. Only for
        /// checked, when no non-empty attribute exists, the live JavaScript property of that name
        /// is read instead.
        /// </summary>
        public string GetAttributeValue(string name)
        {
            string value = Attributes?.TryGet(name);
            if (!string.IsNullOrEmpty(value))
                return value;

            if (name == "checked")
            {
                CefResult<JArray> properties = RuntimeObject.GetProperties();
                if (properties.IsError)
                    return value;
                return (from property in properties.Success
                        where property.Value<string>("name") == name
                        select property.Value<JObject>("value").Value<string>("value")).FirstOrDefault();
            }

            return value;
        }

        /// <summary>
        /// Asks for unresolved children first, waiting up to 50 ms, then joins the values of direct
        /// Text children only and trims the result; null when no children are known.
        /// </summary>
        public string GetChildText()
        {
            if (UnresolvedChildrenCount > 0)
                Owner.RequestUnresolvedChildren(Id);

            if (children == null || children.Count == 0)
                return null;

            var sb = new StringBuilder();

            foreach (long child in children)
            {
                DomNode childNode = Owner.GetNode(child);
                if (childNode.Type == NodeType.Text)
                    sb.Append(childNode.Value);
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// Releases the JavaScript object only if it was ever created.
        /// </summary>
        public void Dispose()
        {
            if (runtimeObject.IsValueCreated)
                runtimeObject.Value.Dispose();
        }

        // generic cache clearing
        internal void InvalidateStyles()
        {
            this.CachedStyles = null;
        }
    }
}
