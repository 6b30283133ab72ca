/*
 * Decides whether a name is already taken among a set of entries and derives unique names by
 * appending a counter. Test modules are exempt both as the item being named and as holders of a
 * name. The existing entry being renamed is ignored, so it never conflicts with itself.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;

namespace Ranorex.Core.Testing
{
	internal interface ITestSuiteEntryNamingRule
	{
		bool IsNameUsed<TItemToBeName>(string name, Opt<TItemToBeName> existing, IEnumerable<TestSuiteEntry> entries)
			where TItemToBeName : TestSuiteEntry;

		string MakeUniqueName<TItemToBeName>(string name, Opt<TItemToBeName> existing, IEnumerable<TestSuiteEntry> entries)
			where TItemToBeName : TestSuiteEntry;
	}

	internal class TestSuiteEntryNamingRule : ITestSuiteEntryNamingRule
	{
		public static readonly ITestSuiteEntryNamingRule Default = new TestSuiteEntryNamingRule();

		public bool IsNameUsed<TItemToBeName>(string name, Opt<TItemToBeName> existing, IEnumerable<TestSuiteEntry> entries)
			where TItemToBeName : TestSuiteEntry
		{
			// names of test modules are not required to be unique
			if (typeof(TestModuleLeaf).IsAssignableFrom(typeof(TItemToBeName)))
				return false;

			// Names are normalised before the comparison, which is ordinal and case-sensitive.
			name = TestSuiteEntryUtil.FixName(name);
			return entries.Any(entry => IsNameLockedByEntry(name, existing, entry));
		}

		public string MakeUniqueName<TItemToBeName>(string name, Opt<TItemToBeName> existing, IEnumerable<TestSuiteEntry> entries)
			where TItemToBeName : TestSuiteEntry
		{
			var result = TestSuiteEntryUtil.FixName(name);
			int number = 1;
			// Example: with "Test" and "Test1" taken, "Test" gives "Test1" and then "Test2". Short
			// names get the counter appended to the unfixed input. Names of 100 or more characters
			// are cut so the suffix fits within 100, so the previous suffix is cut off before the
			// new one is added.
			while (IsNameUsed(result, existing, entries))
			{
				if (result.Length >= 100)
					result = result.Substring(0, 100 - number.ToString().Length) + number;
				else
					result = name + number;

				++number;
			}

			return result;
		}

		private static bool IsNameLockedByEntry<TItemToBeName>(string name, Opt<TItemToBeName> existing, TestSuiteEntry entry)
			where TItemToBeName : TestSuiteEntry
		{
			// The entry being renamed and every TestModuleLeaf never lock a name.
			if (Equals(entry, existing) || IsRecording(entry))
				return false;

			return entry.Name == name;
		}

		private static bool IsRecording(TestSuiteEntry e)
		{
			return (e is TestModuleLeaf);
		}

		static bool Equals<T>(TestSuiteEntry e, Opt<T> existing)
			where T : TestSuiteEntry
		{
			// Reference equality, and only when an existing entry is given.
			return existing.HasValue && (object)existing.Value == e;
		}
	}
}
