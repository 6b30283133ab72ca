using System;
using System.Linq;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Helpers for the XML form of the test suite tree: a flat list of entries plus a hierarchy of
    /// shallow entry nodes that refer to them.
    /// </summary>
    internal static class TestSuiteEntryXmlHelper
    {
        /// <summary>Whether the node is a test suite entry (test case, folder, module, group ...).</summary>
        public static bool NodeRepresentsTestSuiteEntry(XmlNode node)
        {
            return node != null && node.Name != null && XmlNodeNames.ValidTestSuiteEntryNames.Contains(node.Name);
        }

        /// <summary>Whether the node is a test suite entry (same as <see cref="NodeRepresentsTestSuiteEntry"/>).</summary>
        public static bool IsTestSuiteEntry(this XmlNode node)
        {
            return NodeRepresentsTestSuiteEntry(node);
        }

        /// <summary>A copy of the node with its attributes but without children and without parent.</summary>
        public static XmlNode ShallowClone(XmlNode node)
        {
            if (node == null) throw new ArgumentNullException("node");
            return node.CloneWithoutChildren();
        }

        /// <summary>The node holding the flat list of entries, or <c>null</c>.</summary>
        public static XmlNode GetFlatChildNode(this XmlNode node)
        {
            return node == null ? null : EntryHierarchy(node).Child(XmlNodeNames.TestSuite.FlatListOfChildren);
        }

        /// <summary>The node holding the entry hierarchy, or <c>null</c>.</summary>
        public static XmlNode GetChildHierarchyNode(this XmlNode node)
        {
            return node == null ? null : EntryHierarchy(node).Child(XmlNodeNames.TestSuite.ChildHierarchy);
        }

        // Documents (test suite, module group table) hold the hierarchy node; copies pass it directly.
        private static XmlNode EntryHierarchy(XmlNode node)
        {
            return node.HasChild(XmlNodeNames.TestSuite.TestSuiteEntryHiearchy) ? node.Child(XmlNodeNames.TestSuite.TestSuiteEntryHiearchy) : node;
        }
    }
}
