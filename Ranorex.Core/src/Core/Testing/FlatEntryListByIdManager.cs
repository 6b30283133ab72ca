/*
 * Keeps a flat, case-insensitive lookup from id to test suite entry, covering whole subtrees, and
 * also gives each entry an integer index. Adding or removing walks the entry together with all its
 * descendants and updates both maps in the same loop. Indices come from a counter that only grows,
 * so they are never reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Core.Testing
{
	internal class FlatEntryListByIdManager : IEnumerable<KeyValuePair<CaseInsensitiveString, TestSuiteEntry>>
	{
		private readonly Dictionary<CaseInsensitiveString, TestSuiteEntry> flatEntryListById = new Dictionary<CaseInsensitiveString, TestSuiteEntry>();

		/// <summary>
		/// Each entry's index is the value of hackUniqueIdCount at the moment the entry was first
		/// added.
		/// </summary>
		private readonly Dictionary<TestSuiteEntry, int> hackTSEtoIndexMap = new Dictionary<TestSuiteEntry, int>();

		private int hackUniqueIdCount;

		public IEnumerable<CaseInsensitiveString> Keys
		{
			get { return flatEntryListById.Keys; }
		}

		public IEnumerable<TestSuiteEntry> Values
		{
			get { return flatEntryListById.Values; }
		}

		public TestSuiteEntry this[CaseInsensitiveString key]
		{
			get
			{
				return flatEntryListById[key];
			}
		}

		public bool ContainsKey(CaseInsensitiveString guid)
		{
			return flatEntryListById.ContainsKey(guid);
		}

		/// <summary>
		/// Returns null for an unknown id, whereas the indexer throws KeyNotFoundException.
		/// </summary>
		public TestSuiteEntry Find(CaseInsensitiveString guid)
		{
			TestSuiteEntry result;
			flatEntryListById.TryGetValue(guid, out result);
			return result;
		}

		public TestSuiteEntry HackGetEntryForInt(int index)
		{
			// This is a linear scan. Single throws if no entry has the index, for example after
			// its entry was removed.
			return hackTSEtoIndexMap.Single(i => i.Value == index).Key;
		}

		public int HackGetIntForEntry(TestSuiteEntry entry)
		{
			int value;
			// Returns -1 for an entry that was never added or has been removed.
			if (!hackTSEtoIndexMap.TryGetValue(entry, out value))
				return -1;
			return value;
		}

		public bool TryGetValue(CaseInsensitiveString key, out TestSuiteEntry value)
		{
			return flatEntryListById.TryGetValue(key, out value);
		}

		public IEnumerator<KeyValuePair<CaseInsensitiveString, TestSuiteEntry>> GetEnumerator()
		{
			return flatEntryListById.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal static IList<TestSuiteEntry> GetAllTestSuiteEntries(FlatEntryListByIdManager entryManager)
		{
			return entryManager.Values.ToList();
		}
        
		public IEnumerable<TestModuleLeaf> GetAllTestModules()
		{
			return flatEntryListById.Values.OfType<TestModuleLeaf>().ToList();
		}
		
        public IEnumerable<TestSuiteEntry> FindEntryByName(string name)
		{
			// The query is lazy, so it reflects changes made before it is enumerated.
			return flatEntryListById.Values.Where(e => e.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
		}

        	public void AddCurrentAndDescendantsToFlatEntryList(TestSuiteEntry entry)
        	{
			foreach (var item in TestSuiteEntryHierarchy.GetCurrentAndDescendantsAsList(entry))
			{
				// Assigning through the indexer overwrites an entry with the same id. Re-adding an
				// entry that is already present keeps its index. For example, adding A and then B
				// gives indices 0 and 1; removing A and then adding C gives C index 2.
				flatEntryListById[item.Id] = item;
				if (!hackTSEtoIndexMap.ContainsKey(item))
				{
					hackTSEtoIndexMap[item] = hackUniqueIdCount++;
				}
			}
        	}
        
        	public void RemoveCurrentAndDescendantsFromFlatEntryList(TestSuiteEntry entry)
        	{
           	 	foreach (var item in TestSuiteEntryHierarchy.GetCurrentAndDescendantsAsList(entry))
           	 	{
           	     		flatEntryListById.Remove(item.Id);
           	     		hackTSEtoIndexMap.Remove(item);
           	 	}
		}
	}
}
