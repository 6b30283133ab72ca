/*
 * Helpers for navigating the test suite entry tree. Descendants are produced by lazy recursive
 * enumeration over container Children. Ancestors follow TestSuiteParent, while the test case
 * lookups follow Parent.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Core.Testing
{
	internal static class TestSuiteEntryHierarchy
	{
		public static void AddDescendantEntries<T>(IList<T> entries, TestSuiteEntryContainer parentEntry) where T : TestSuiteEntry
		{
			// Only the target list is checked for null; a non-container parentEntry simply adds
			// nothing.
			entries.CheckNotNull("entries");
			entries.AddRange(GetDescendants(parentEntry).OfType<T>());
		}

		public static TestCaseNode GetParentTestCase(TestSuiteEntry parent)
		{
			while (parent != null)
			{
				if (parent is TestCaseNode)
					return parent as TestCaseNode;

				parent = parent.Parent;
			}

			return null;
		}

		public static bool HasTestCaseAsParent(TestSuiteEntry entry, bool excludeRootTestCase)
		{
			// The walk starts at the entry itself, and a skipped root test case does not stop the
			// search for an outer one.
			for (var current = entry; current != null; current = current.Parent)
			{
				if (current is TestCaseNode)
				{
					// the root test case only counts when it is not excluded
					if(!excludeRootTestCase
						||!(current as TestCaseNode).IsRootTestCase)
					{
						return true;
					}
				}
			}

			return false;
		}

		public static bool IsDescendandFrom(TestSuiteEntry entry, TestSuiteEntryContainer parent)
		{
			// Matches by Id among all descendants. The entry itself does not count, and a null
			// parent gives false.
			return parent?.GetDescendants().FirstOrDefault(d => d.Id == entry.Id) != null;
		}

		public static IEnumerable<TestSuiteEntry> GetCurrentAndDescendantsAsList(TestSuiteEntry current)
		{
			return current.GetCurrentAndDescendants().ToList();
		}

		public static IEnumerable<TestSuiteEntry> GetCurrentAndDescendants(this TestSuiteEntry current)
		{
			return current.ToEnumerable().Concat(current.GetDescendants());
		}

		/// <summary>
		/// Yields all direct children first and then each child's subtree in turn. Example: A has
		/// children B and C, B has D, and D has F, while C has E; the order is B, C, D, F, E. A
		/// non-container yields nothing.
		/// </summary>
		public static IEnumerable<TestSuiteEntry> GetDescendants(this TestSuiteEntry parent)
		{
			var container = parent as TestSuiteEntryContainer;
			if (container == null)
				yield break;

			var children = container.Children;
			foreach (var node in children)
				yield return node;

			foreach (var node in children)
				foreach (var result in GetDescendants(node))
					yield return result;
		}

		public static IEnumerable<TestSuiteEntry> GetAncestors(this TestSuiteEntry node)
		{
			// Uses TestSuiteParent instead of Parent and does not include the node itself.
			var parent = node.TestSuiteParent;
			while (parent != null)
			{
				yield return parent;
				parent = parent.TestSuiteParent;
			}
		}

		public static IEnumerable<TestSuiteEntry> GetCurrentAndAncestors(this TestSuiteEntry node)
		{
			return node.ToEnumerable().Concat(node.GetAncestors());
		}
	}
}
