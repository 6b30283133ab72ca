/*
 * Describes a merge conflict at an XML tree node so a view model can show it. ConflictInfo.Create
 * first summarizes the node and its parent through ConflictedNodeInfo.FromNode. It then picks a
 * type from the node's category: Ts_SimpleDatasource nodes become TextConflictInfo, and all other
 * nodes become AttributeConflictInfo. AttributeConflictInfo also records the conflicting
 * attribute's name and the node's current value for it. When the node yields no info, only the
 * base ConflictInfo is returned.
 */
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime.Utils
{
    internal class ConflictInfo
    {
        public static ConflictInfo Create(Node<XmlNode> node, AttributeMergeConflict amc)
        {
            var nodeInfoOpt = ConflictedNodeInfo.FromNode(node);

            // The null-conditional lets a null node pass through, giving no parent info instead of
            // throwing.
            var parentInfoOpt = ConflictedNodeInfo.FromNode(node?.Parent);

            // With no node info there is no category to choose a subtype from, so only the two
            // summaries are kept.
            if (!nodeInfoOpt.HasValue) return new ConflictInfo(nodeInfoOpt, parentInfoOpt);

            if (nodeInfoOpt.Value.NodeTypeCategory == ConflictedNodeTypeCategory.Ts_SimpleDatasource)
            {
                return TextConflictInfo.Create(nodeInfoOpt, parentInfoOpt);
            }
            return AttributeConflictInfo.Create(Opt.From(node), Opt.From(amc), nodeInfoOpt, parentInfoOpt);
        }

        public Opt<ConflictedNodeInfo> NodeData { get; }

        public Opt<ConflictedNodeInfo> ParentData { get; }

        public ConflictInfo(Opt<ConflictedNodeInfo> nodeInfo, Opt<ConflictedNodeInfo> parentInfo)
        {
            NodeData = nodeInfo;
            ParentData = parentInfo;
        }
    }

    internal sealed class TextConflictInfo : ConflictInfo
    {
        public static TextConflictInfo Create(Opt<ConflictedNodeInfo> nodeInfoOpt, Opt<ConflictedNodeInfo> parentInfoOpt)
        {
            return new TextConflictInfo(nodeInfoOpt, parentInfoOpt);
        }

        public TextConflictInfo(Opt<ConflictedNodeInfo> nodeInfo, Opt<ConflictedNodeInfo> parentInfo) : base(nodeInfo, parentInfo)
        {
        }
    }

    internal sealed class AttributeConflictInfo : ConflictInfo
    {
        public static AttributeConflictInfo Create(Opt<Node<XmlNode>> node, Opt<AttributeMergeConflict> attrMergeConflict, Opt<ConflictedNodeInfo> nodeInfoOpt, Opt<ConflictedNodeInfo> parentInfoOpt)
        {
            // The name is null when no attribute conflict was supplied.
            string attrName = attrMergeConflict.HasValue ? attrMergeConflict.Value.Name : null;
            
            // The value is null unless there is a node, a conflict, and the node has that
            // attribute; for example, a conflict on "name" returns the node's current "name"
            // value.
            string attrValue = (node.HasValue && attrMergeConflict.HasValue && node.Value.Attributes.ContainsKey(attrMergeConflict.Value.Name))
                ? node.Value.Attributes[attrMergeConflict.Value.Name] : null;

            return new AttributeConflictInfo(nodeInfoOpt, parentInfoOpt, attrName, attrValue);
        }

        public AttributeConflictInfo(Opt<ConflictedNodeInfo> nodeInfo, Opt<ConflictedNodeInfo> parentInfo, string attributeName, string attributeValue) : base(nodeInfo, parentInfo)
        {
            AttributeName = attributeName;
            AttributeValue = attributeValue;
        }

        public string AttributeName { get; }
        public string AttributeValue { get; }
    }


    /// <summary>
    /// Holds the short form of a node that is shown for a conflict: an upper-cased tag, an optional
    /// display name and a type category.
    /// </summary>
    internal class ConflictedNodeInfo
    {
        public static Opt<ConflictedNodeInfo> FromNode(Node<XmlNode> node)
        {
            // A null node gives an Opt built from null rather than a ConflictedNodeInfo.
            if (node == null)
                return Opt.From((ConflictedNodeInfo)null);
            
            // The tag is the element name upper-cased, so "item" becomes "ITEM".
            string tag = node.Name.ToUpper();

            // A "name" attribute is preferred as the display name, and the element name is used
            // otherwise.
            string nodeName = node.Attributes.Keys.Contains(@"name")
                ? node.Attributes[@"name"]
                : node.Name;
            
            return new ConflictedNodeInfo(tag, nodeName, NodeTypeConverter.GetNodeTypeCategory(node)).ToOpt();
        }

        public ConflictedNodeInfo(string tag, string name, ConflictedNodeTypeCategory nodeTypeCategory)
        {
            NodeTag = tag.CheckNotNull(nameof(tag));
            // A blank or whitespace-only name is stored as an Opt built from null.
            NodeName = Opt.From(string.IsNullOrWhiteSpace(name) ? null : name);
            NodeTypeCategory = nodeTypeCategory;
        }

        public string NodeTag { get; }
        public Opt<string> NodeName { get; }
        public ConflictedNodeTypeCategory NodeTypeCategory { get; }
    }
}
