using Ranorex.Common.Types;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Smart folder test case...
    /// </summary>
    public sealed class SmartFolderNode : TestCaseNode
    {
        /// <summary>
        /// Create SmartFolderNode
        /// </summary>
        public SmartFolderNode()
        {
        }

        /// <summary>
        /// Create test suite entry node
        /// </summary>
        /// <param name="id">node id</param>
        /// <param name="node">node data</param>
        public SmartFolderNode(CaseInsensitiveString id, XmlNode node)
            : base(id, node)
        {
        }
    }
}
