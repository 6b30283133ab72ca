/*
 * Maps XmlNode trees onto the generic tree-merge model and back. Only elements become tree nodes.
 * GetAttributes carries text or CDATA content on the parent as a #text or #cdata pseudo-attribute,
 * and CreateNode turns that pseudo-attribute back into a text or CDATA child. Identity comes from
 * the id attribute, child ordering is best-effort, and every member is virtual so that derived
 * adapters can override it.
 */
using Ranorex.Libs.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
    /// <summary>
    /// Adapts some <see cref="XmlNode"/> specific features.
    /// </summary>
    public class XmlTreeAdapter : ITreeAdapter<XmlNode>
    {
        public static readonly string TextPseudoAttribute = "#text";
        public static readonly string CDataPseudoAttribute = "#cdata";
        
        /// <inheritdoc />
        public virtual IReadOnlyDictionary<string, string> GetAttributes(XmlNode node)
        {
            if (node.NodeType == XmlNodeType.Element)
            {
                // Real attributes are copied into a new dictionary, or left null when the element
                // has none.
                Dictionary<string, string> attributes = node.Attributes?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                // A pseudo-attribute is added only when a non-element child exists; a dictionary
                // created at this point compares keys case-insensitively. Text takes priority over
                // CDATA, and either way the whole InnerText is stored.
                if (node.Children?.Count(cn => cn.NodeType != XmlNodeType.Element) > 0)
                {
                    attributes = attributes ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    if (node.Children.Any(cn => cn.NodeType == XmlNodeType.Text))
                    {
                        attributes.Add(TextPseudoAttribute, node.InnerText);
                    }
                    else if (node.Children.Any(cn => cn.NodeType == XmlNodeType.CData))
                    {
                        attributes.Add(CDataPseudoAttribute, node.InnerText);
                    }
                }

                return attributes;
            }

            // Non-element nodes carry no attributes, since their content reaches the merge through
            // the parent's pseudo-attribute.
            return null;
        }

        /// <inheritdoc />
        public virtual ICollection<XmlNode> GetChildren(XmlNode parent) =>
            parent.Children?.Where(c => c.NodeType == XmlNodeType.Element).ToArray();

        /// <inheritdoc />
        public virtual string GetIdentity(XmlNode node) =>
            !node.HasAttribute("id") ? null : node["id"];

        /// <inheritdoc />
        public virtual string GetName(XmlNode node) =>
            node.NodeType == XmlNodeType.Element ? node.Name : TextPseudoAttribute;

        /// <inheritdoc />
        public virtual NodeChildOrdering GetChildOrdering(XmlNode node) =>
            NodeChildOrdering.BestEffort;

        /// <inheritdoc />
        public virtual bool IsNodeContentOpaque(XmlNode node) => false;

        /// <inheritdoc />
        public virtual string GetScopeId(XmlNode node) => null;

        /// <inheritdoc />
        public virtual string GetDisplayLabel(Node<XmlNode> node) =>
            node.Name ?? "(empty)";

        /// <inheritdoc />
        public virtual void AppendChildNode(XmlNode parent, XmlNode child)
        {
            parent.AddChild(child);
        }

        /// <inheritdoc />
        public virtual XmlNode CreateNode(
            string name,
            IReadOnlyDictionary<string, string> attributes,
            XmlNode parent,
            bool isDocumentRoot)
        {
            // The document root keeps only real attributes; pseudo-attributes are dropped rather
            // than turned back into content.
            if (isDocumentRoot)
            {
                var doc = new XmlDoc(name, true) { Attributes = new SortedList<string, string>(attributes as IDictionary<string, string>) };
                doc.Attributes.Remove(TextPseudoAttribute);
                doc.Attributes.Remove(CDataPseudoAttribute);
                return doc;
            }

            var node = new XmlNode(XmlNodeType.Element, name, parent) {Attributes = new SortedList<string, string>(attributes as IDictionary<string, string>, StringComparer.Ordinal) };
            // Reverses GetAttributes: the pseudo-attribute becomes a text or CDATA child and is
            // then removed, with text checked first, in the same order as in GetAttributes.
            if (node.Attributes.ContainsKey(TextPseudoAttribute))
            {
                node.AddText(node.Attributes[TextPseudoAttribute]);
                node.Attributes.Remove(TextPseudoAttribute);
            }
            else if (node.Attributes.ContainsKey(CDataPseudoAttribute))
            {
                node.AddCData(node.Attributes[CDataPseudoAttribute]);
                node.Attributes.Remove(CDataPseudoAttribute);
            }

            return node;
        }
        
        /// <summary>
        /// When enabled, only minimal whitespace is printed.
        /// Useful to be disabled in testsuites, when ordering of attribute values
        /// is very difficult to manage.
        /// </summary>
        public virtual bool WithCompactXmlFormatting => false;
    }
}
