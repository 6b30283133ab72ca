/*
 * Display view models for structured diffs: an empty abstract base and two subclasses. One copies
 * a conflicted node's name, category and tag into read-only properties. The other copies an
 * attribute's name and value.
 */
using Ranorex.Tools.ViewModels.Implementations.Runtime.Utils;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Mvvm;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    internal abstract class StructuredDiffPartBaseVm : ViewModel
    {
        protected StructuredDiffPartBaseVm()
        {

        }
    }

    internal class NodeVm : StructuredDiffPartBaseVm
    {
        public NodeVm(ConflictedNodeInfo nodeInfo)
        {
            // A missing node name becomes an empty string.
            this.NodeName = nodeInfo.NodeName.HasValue ? nodeInfo.NodeName.Value : string.Empty;
            // The category is exposed through ToString.
            this.NodeCategory = nodeInfo.NodeTypeCategory.ToString();
            this.NodeTag = nodeInfo.NodeTag;
        }

        public string NodeName { get; }

        public string NodeCategory { get; }

        public string NodeTag { get; }
    }

    internal class AttributeVm : StructuredDiffPartBaseVm
    {
        public AttributeVm(AttributeConflictInfo attributeConflictInfo)
        {
            this.AttributeName = attributeConflictInfo.AttributeName;
            this.AttributeValue = attributeConflictInfo.AttributeValue;
        }

        public string AttributeName { get; }

        public string AttributeValue { get; }
    }
}
