/*
 * Renames each test case element that Traverse yields from the given XML node into a smart folder
 * element, changing the tree in place and returning that same node.
 */
using System;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    internal sealed class ConvertNestedTestCasesToSmartFolderViaXml
    {
        public static XmlNode Convert(XmlNode node)
        {
            node.CheckNotNull("node");

            var testCaseXmlNodes = node
                .Traverse()
                .Where(ConvertViaXmlUtil.IsTestCase);

            testCaseXmlNodes
                .ForAll(new Action<XmlNode>(ConvertViaXmlUtil.ConvertToSmartFolder));

            return node;
        }
    }
}
