/*
 * Turns a test suite entry and all its descendants into one XML tree with two sections. The first
 * section is a flat list of every entry's full XML, sorted by Id. The second is a nested tree that
 * holds only names and ids and mirrors the container structure, so a reader can match the two
 * sections by id. The copy variant differs only in also writing per-entry clone info into the flat
 * list.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    class TestSuiteEntryXmlSerializer
    {
        public static XmlNode SerializeCurrentAndDescendants(TestSuiteEntry entry)
        {
            // The root holds exactly two children: "flatlistofchildren" first, then
            // "childhierarchy".
            XmlNode root = new XmlNode ("testsuiteentryhierarchy");

            XmlNode parent = root.AddElement ("flatlistofchildren");
            AddFlatCurrentAndDescendantsToParent(entry, parent);

            XmlNode hierarchyParent = root.AddElement("childhierarchy");
            XmlNode tree = GetCurrentAndDescendantsTree (entry);
            hierarchyParent.AddChild (tree);

            return root;
        }

        /// <summary>
        /// Same layout as SerializeCurrentAndDescendants, but entries implementing
        /// ISerializableCloneInfo also write their clone state. CheckableFolderNode, for example,
        /// adds a "checkstate" attribute.
        /// </summary>
        public static XmlNode SerializeCurrentAndDescendantsForCopy(TestSuiteEntry entry)
        {
            XmlNode root = new XmlNode ("testsuiteentryhierarchy");

            XmlNode parent = root.AddElement ("flatlistofchildren");
            AddFlatCurrentAndDescendantsForCopyToParent(entry, parent);

            XmlNode hierarchyParent = root.AddElement("childhierarchy");
            XmlNode tree = GetCurrentAndDescendantsTree (entry);
            hierarchyParent.AddChild (tree);

            return root;
        }

        public static List<TestSuiteEntry> GetCurrentAndDescendantsAsSortedList(TestSuiteEntry entry) 
        {
            // The returned list includes the entry itself, and sorting puts it in Id order, so the
            // flat section does not follow tree order.
            List<TestSuiteEntry> nodesToSerialize = TestSuiteEntryHierarchy.GetCurrentAndDescendantsAsList (entry);
            SortById (nodesToSerialize);
            return nodesToSerialize;
        }

        static void AddFlatCurrentAndDescendantsToParent(TestSuiteEntry entry, XmlNode parent)
        {
            List<TestSuiteEntry> nodesToSerialize = GetCurrentAndDescendantsAsSortedList (entry);
            SerializeFlatListOfEntriesToParent (nodesToSerialize, parent, false);
        }

        static void AddFlatCurrentAndDescendantsForCopyToParent(TestSuiteEntry entry, XmlNode parent)
        {
            List<TestSuiteEntry> nodesToSerialize = GetCurrentAndDescendantsAsSortedList (entry);
            SerializeFlatListOfEntriesToParent (nodesToSerialize, parent, true);
        }

        /// <summary>
        /// Recurses depth first in each container's Children order. Entries that are not
        /// TestSuiteEntryContainer become leaves, and a null entry throws ArgumentNullException.
        /// </summary>
        static XmlNode GetCurrentAndDescendantsTree(TestSuiteEntry entry)
        {
            if (entry == null) {
                throw new ArgumentNullException ();
            }

            XmlNode node = GetNameAndIdNode (entry);

            TestSuiteEntryContainer container = entry as TestSuiteEntryContainer;
            if (container == null) {
                return node;
            }

            foreach (TestSuiteEntry child in container.Children) {
                node.AddChild (GetCurrentAndDescendantsTree (child));
            }

            return node;
        }

        static void SerializeFlatListOfEntriesToParent(List<TestSuiteEntry> entriesToSerialize, XmlNode parent, bool cloneMode)
        {
            foreach (TestSuiteEntry entry in entriesToSerialize) {
                // cloneMode chooses between plain entry XML and entry XML plus clone info.
                XmlNode serializedEntry = cloneMode ? GetXmlForCopy(entry) : GetXmlForEntry(entry);
                parent.AddChild (serializedEntry);
            }
        }

        static XmlNode GetXmlForEntry(TestSuiteEntry entry)
        {
            XmlNode entryNode = GetNameAndIdNode (entry);
            // A null or empty comment produces no "description" element at all, rather than an
            // empty one.
            if (!string.IsNullOrEmpty(entry.Comment))
            {
                entryNode.AddElementChildWithCData("description", entry.Comment);
            }

            // Entries that do not implement ISerializableToXmlNode contribute only name, id and
            // description.
            if (entry is ISerializableToXmlNode) 
            {
                ((ISerializableToXmlNode)entry).SerializeToXml (entryNode);
            }
            return entryNode;
        }

        static XmlNode GetXmlForCopy(TestSuiteEntry entry)
        {
            // Clone info is added on top of the normal entry XML, so copy output is a superset of
            // the plain output.
            XmlNode result = GetXmlForEntry(entry);
            if (entry is ISerializableCloneInfo) {
                ((ISerializableCloneInfo)entry).SerializeCloneInfo (result);
            }
            return result;
        }

        static XmlNode GetNameAndIdNode(TestSuiteEntry entry)
        {
            // The element name is the entry's factory identifier ("folder" for
            // CheckableFolderNode). The id is lowercased with the invariant culture, so the same
            // id is written identically in both sections.
            return new XmlNode(entry.DoGetFactoryIdentifier()) {
                ["name"] = entry.Name,
                ["id"] = entry.Id.ToString().ToLowerInvariant(),
            };
        }

        static void SortById(List<TestSuiteEntry> nodesToSerialize)
        {
            nodesToSerialize.Sort((TestSuiteEntry e1, TestSuiteEntry e2) => e1.Id.CompareTo(e2.Id));
        }
    }
}
