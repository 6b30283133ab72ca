/*
 * Builds one side of a conflict from its node. The open-file command is always created; a null
 * node then leaves every other part null. ConflictInfo.Create supplies optional node and parent
 * data, which become the node and parent views, and the node's name becomes Header. A text
 * conflict shows the node's rendered inner text, while any other conflict shows the attributes
 * that the getAttributes callback picks for this node and conflict.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Mvvm.Commands;
using Ranorex.Tools.Implementations.Xml;
using Ranorex.Tools.ViewModels.Implementations.Runtime.Utils;
using Ranorex.Tools.ViewModels.Interfaces;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    /// <summary>
    /// One side of a conflict shown as its node, the node's parent, the attributes in question and, for text nodes,
    /// the text; parts that the side does not have stay null.
    /// </summary>
    internal sealed class StructuredDiffPartVm : StructuredDiffPartBaseVm, IStructuredDiffPartVm
    {
        public StructuredDiffPartVm(Node<XmlNode> node, AttributeMergeConflict attributeConflict, AbsoluteFilePath filePath,
            Func<Node<XmlNode>, AttributeMergeConflict, IReadOnlyDictionary<string, string>> getAttributes)
        {
            // Created before the null check, so a side without the node still has a command, which
            // its CanExecute keeps disabled.
            OpenFileCommand = TextDiffPartVm.CreateOpenFileCommand(node, filePath);
            if (node == null)
                return;

            var info = ConflictInfo.Create(node, attributeConflict);
            if (info.NodeData.HasValue)
            {
                // Header is set only here, so it stays null when the conflict info has no node
                // data.
                NodeViewModel = new NodeVm(info.NodeData.Value);
                Header = NodeViewModel.NodeName;
            }
            if (info.ParentData.HasValue)
                ParentViewModel = new ParentVm(info.ParentData.Value);
            // The text view and the attribute view exclude each other; exactly one of them is set
            // for a non-null node.
            if (info is TextConflictInfo)
                TextDetailViewModel = new TextDetailVm(node.Render().InnerText);
            else
                MultiAttributeViewModel = new MultiAttributeVm(getAttributes(node, attributeConflict));
        }

        public NodeVm NodeViewModel { get; }

        public ParentVm ParentViewModel { get; }

        public MultiAttributeVm MultiAttributeViewModel { get; }

        public TextDetailVm TextDetailViewModel { get; }

        public string Header { get; }

        public DelegateCommand OpenFileCommand { get; }
    }
}
