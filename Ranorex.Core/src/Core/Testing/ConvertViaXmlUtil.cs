using Ranorex.Common.Validation;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    ///     Utility class facilitating conversion of <see cref="TestSuiteEntry" />s by only using their
    ///     <see cref="XmlNode" /> representation.
    /// </summary>
    internal sealed class ConvertViaXmlUtil
    {
        /// <summary>
        /// Converts <paramref name="smartFolderToConvert"/> into a test case node
        /// </summary>
        public static void ConvertToTestCase(XmlNode smartFolderToConvert)
        {
            smartFolderToConvert.Name = "testcase";
        }

        /// <summary>
        /// Converts <paramref name="smartFolderToConvert"/> into a smart folder node
        /// </summary>
        public static void ConvertToSmartFolder(XmlNode smartFolderToConvert)
        {
            smartFolderToConvert.Name = "smartfoldernode";
        }

        public static bool IsTestCase(XmlNode n)
        {
            return n.Name == "testcase";
        }

        // Use when the XmlNode is supposed to have the same id as the entry and might have its Name changed in the XmlNode.
        public static bool IsTestCase(XmlNode node, TestSuiteEntry entry)
        {
            return IsTestCase(node) && MatchesId(node, entry);
        }

        public static bool IsSmartFolder(XmlNode n)
        {
            return n.Name == "smartfoldernode";
        }

        public static bool IsSmartFolder(XmlNode n, TestSuiteEntry entry)
        {
            return IsSmartFolder(n) && MatchesId(n, entry);
        }

        // Use to check if the XmlNode with same ID as provided TestSuiteEntry.
        public static bool MatchesId(XmlNode n, TestSuiteEntry entry)
        {
            return (n.GetId() == entry.Id);
        }

        public static bool IsLeaf(XmlNode n)
        {
            n.CheckNotNull("n");

            return n.Name == "testmodule" || n.Name == "modulegroup";
        }
    }
}
