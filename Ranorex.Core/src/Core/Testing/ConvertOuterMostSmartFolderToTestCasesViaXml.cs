using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    ///     For each child of the given xml node, converts the <see cref="SmartFolderNode" />s directly below its child
    ///     hierarchy into <see cref="TestCaseNode" />s, both in the child hierarchy and in the flat list of children.
    /// </summary>
    internal sealed class ConvertOuterMostSmartFolderToTestCasesViaXml
    {
        public static XmlNode Convert(XmlNode node)
        {
            node.CheckNotNull("node");

            foreach (var nodeChild in node.Children)
            {
                var childHierarchyRootNode = nodeChild.GetChildHierarchyNode();
                var flatChildRoot = nodeChild.GetFlatChildNode();

                var nestedSmartFolderNodes = childHierarchyRootNode
                    .Children
                    ?.Where(ConvertViaXmlUtil.IsSmartFolder);

                var idsToConvertInFlatList = new HashSet<CaseInsensitiveString>();

                foreach (var nestedSmartFolderNode in nestedSmartFolderNodes)
                {
                    ConvertViaXmlUtil.ConvertToTestCase(nestedSmartFolderNode);
                    idsToConvertInFlatList.Add(nestedSmartFolderNode.GetId());
                }

                flatChildRoot.Children
                    .Where(n => ConvertViaXmlUtil.IsSmartFolder(n) && idsToConvertInFlatList.Contains(n.GetId()))
                    .ForAll(new Action<XmlNode>(ConvertViaXmlUtil.ConvertToTestCase));
            }

            return node;
        }
    }
}
