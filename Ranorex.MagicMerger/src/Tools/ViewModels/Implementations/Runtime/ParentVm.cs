using Ranorex.Tools.ViewModels.Implementations.Runtime.Utils;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    /// <summary>
    /// The parent of the conflicted node, shown as the node is.
    /// </summary>
    internal sealed class ParentVm : StructuredDiffPartBaseVm
    {
        public ParentVm(ConflictedNodeInfo parentInfo)
        {
            Parent = new NodeVm(parentInfo);
        }

        public NodeVm Parent { get; }
    }
}
