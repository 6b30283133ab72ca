using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;

namespace Ranorex.Tools.Implementations.Xml
{
    /// <summary>
    /// One side of a conflict shown as the tree of its node, with the conflicted attribute when the conflict is
    /// about one attribute.
    /// </summary>
    internal sealed class TreeDiffPartViewModel : TextDiffPartVm
    {
        public TreeDiffPartViewModel(Node<XmlNode> node, Opt<AttributeMergeConflict> attribute, AbsoluteFilePath filePath)
            : base(node, filePath)
        {
            Nodes = node == null ? new Node<XmlNode>[0] : new[] { node };
            ConflictedAttribute = attribute.HasValue ? attribute.Value.Name : null;
        }

        public IReadOnlyList<Node<XmlNode>> Nodes { get; }

        public string ConflictedAttribute { get; }
    }
}
