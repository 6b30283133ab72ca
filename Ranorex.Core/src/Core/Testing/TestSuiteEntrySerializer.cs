/*
 * Writes an entry and its subtree to XML in the two sections the deserializer reads. The flat list
 * holds each entry's full XML, sorted by Id, and the child hierarchy mirrors the tree using
 * name-and-id nodes only. The copy variant also appends clone info to each flat node.
 * Deserializing in clone mode restores that info.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Core.Data;
using Ranorex.Core.Testing.Interfaces;

using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
	internal class TestSuiteEntrySerializer
	{
		public static XmlNode SerializeCurrentAndDescendants(TestSuiteEntry entry)
		{
			var result = new XmlNode(XmlNodeNames.TestSuite.TestSuiteEntryHiearchy);
			var flatList = result.AddElement(XmlNodeNames.TestSuite.FlatListOfChildren);
			AddFlatCurrentAndDescendantsToParent(entry, flatList);
			result.AddElement(XmlNodeNames.TestSuite.ChildHierarchy).AddChild(GetCurrentAndDescendantsTree(entry));
			return result;
		}

		public static XmlNode SerializeCurrentAndDescendantsForCopy(TestSuiteEntry entry)
		{
			var result = new XmlNode(XmlNodeNames.TestSuite.TestSuiteEntryHiearchy);
			var flatList = result.AddElement(XmlNodeNames.TestSuite.FlatListOfChildren);
			AddFlatCurrentAndDescendantsForCopyToParent(entry, flatList);
			result.AddElement(XmlNodeNames.TestSuite.ChildHierarchy).AddChild(GetCurrentAndDescendantsTree(entry));
			return result;
		}

		internal static XmlNode GetXmlForCopy(TestSuiteEntry entry)
		{
			// Clone info is appended after the normal serialization of the entry.
			var result = GetXmlForEntry(entry);
			if (entry is ISerializableCloneInfo)
				((ISerializableCloneInfo)entry).SerializeCloneInfo(result);

			return result;
		}

		internal static XmlNode GetXmlForEntry(TestSuiteEntry entry)
		{
			var result = GetNameAndIdNode(entry);
			// A description element is written only when the comment is non-empty;
			// ISerializableToXmlNode entries add the rest of their data themselves.
			if (!string.IsNullOrEmpty(entry.Comment))
				result.AddElementChildWithCData(XmlNodeNames.Description, entry.Comment);

			if (entry is ISerializableToXmlNode)
				((ISerializableToXmlNode)entry).SerializeToXml(result);

			return result;
		}

		static IList<TestSuiteEntry> GetCurrentAndDescendantsAsSortedList(TestSuiteEntry entry)
		{
			// The flat list is ordered by Id, independent of tree position; structure is rebuilt
			// from the hierarchy section only.
			return TestSuiteEntryHierarchy.GetCurrentAndDescendantsAsList(entry)
				.OrderBy(o => o.Id)
				.ToList();
		}

		static void AddFlatCurrentAndDescendantsToParent(TestSuiteEntry entry, XmlNode parent)
		{
			SerializeFlatListOfEntriesToParent(GetCurrentAndDescendantsAsSortedList(entry), parent, false);
		}

		static void AddFlatCurrentAndDescendantsForCopyToParent(TestSuiteEntry entry, XmlNode parent)
		{
			SerializeFlatListOfEntriesToParent(GetCurrentAndDescendantsAsSortedList(entry), parent, true);
		}

		static XmlNode GetCurrentAndDescendantsTree(TestSuiteEntry entry)
		{
			if (entry == null)
				throw new ArgumentNullException();
			var result = GetNameAndIdNode(entry);

			TestSuiteEntryContainer entryIsContainer = entry as TestSuiteEntryContainer;
			if (entryIsContainer == null)
				return result;

			foreach (TestSuiteEntry child in entryIsContainer.Children)
				result.AddChild(GetCurrentAndDescendantsTree(child));

			return result;
		}

		static void SerializeFlatListOfEntriesToParent(IEnumerable<TestSuiteEntry> entriesToSerialize, XmlNode parent, bool cloneMode)
		{
			foreach (TestSuiteEntry entry in entriesToSerialize)
				parent.AddChild(cloneMode ? GetXmlForCopy(entry) : GetXmlForEntry(entry));
		}

		/// <summary>
		/// The element name comes from DoGetFactoryIdentifier, which CreateEntryFromXml switches on
		/// when reading back. Ids are lower-cased, while the reader matches them
		/// case-insensitively.
		/// </summary>
		static XmlNode GetNameAndIdNode(TestSuiteEntry entry)
		{
			return new XmlNode(entry.DoGetFactoryIdentifier()) {
				   [XmlAttributeNames.Name] = entry.Name, [XmlAttributeNames.Id] = entry.Id.ToString().ToLowerInvariant()
			};
		}
	}
}
