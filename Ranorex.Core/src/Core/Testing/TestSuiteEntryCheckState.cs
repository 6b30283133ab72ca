/*
 * Keeps tri-state check marks consistent across the test suite tree. CheckStateRules sets a new
 * state on every checkable descendant and then on the entry itself. It can then call
 * NotifyCheckStateToAncestors, which walks up through the Parent chain and recomputes each
 * checkable ancestor from its direct children using AllChecked and AnyChildChecked. Descendants
 * have to be set before the ancestor pass, because that pass reads the children's states.
 */
using System.Linq;
using System.Windows.Forms;
using Ranorex.Common.Extensions;

namespace Ranorex.Core.Testing
{
	/// <summary>
	/// Provides support for <notextile>Ranorex.Core.Testing.TestSuiteEntry</notextile> to implement <notextile>Ranorex.Core.Testing.ICheckableEntryHost</notextile>.
	/// </summary>
	static class TestSuiteEntryCheckState
	{
		public static void NotifyCheckStateToAncestors(TestSuiteEntryContainer parent)
		{
			while (parent != null)
			{
				var parentCheckable = parent as ICheckableEntryHost;
				if (parentCheckable != null)
				{
					var testCaseContainer = parent as TestCaseNode;
					// True only when parent is a TestCaseNode whose AllModules collection is
					// empty; such a test case can fall back to Unchecked instead of staying
					// Indeterminate.
					var hasModules = testCaseContainer != null && (testCaseContainer.AllModules.Count < 1);

					var anyChildChecked = AnyChildChecked(parent);
					// Precedence is Checked, then Indeterminate, then Unchecked, and the state is
					// left as it is if no branch matches. Example: an empty test case whose state
					// is not Unchecked fails AllChecked, has no checked child and has hasModules
					// true, so it becomes Unchecked.
					if (AllChecked(parent, parentCheckable.CheckableEntry.CheckState))
						parentCheckable.CheckableEntry.SetCheckState(CheckState.Checked);
					else if (anyChildChecked || (parentCheckable.CheckableEntry.CheckState != CheckState.Unchecked && !hasModules))
						parentCheckable.CheckableEntry.SetCheckState(CheckState.Indeterminate);
					else if (hasModules)
						parentCheckable.CheckableEntry.SetCheckState(CheckState.Unchecked);
				}

				parent = parent.Parent;
			}
		}

		internal static void CheckStateRules(TestSuiteEntry entry, CheckState value, bool notifyAncestors)
		{
			var checkMark = value;
			var checkableEntry = entry as ICheckableEntryHost;
			if (checkableEntry != null)
			{
				// ToList materialises the lazy descendant enumeration before any state is changed.
				foreach (var e in TestSuiteEntryHierarchy.GetDescendants(entry).OfType<ICheckableEntryHost>().ToList())
					e.CheckableEntry.SetCheckState(checkMark);

				checkableEntry.CheckableEntry.SetCheckState(checkMark);
				if (notifyAncestors)
					NotifyCheckStateToAncestors(entry.Parent);
			}
		}

		/// <summary>
		/// Returns false for an empty container that is not already Checked, and for an Unchecked
		/// container without TestCaseNode children. Otherwise every checkable child must be
		/// Checked, which holds trivially when none are checkable; for example, a Checked container
		/// with no children stays Checked.
		/// </summary>
		static bool AllChecked(TestSuiteEntryContainer parent, CheckState parentCheckState)
		{
			var parentHasNoTestCases = !parent.Children.Any(c => c is TestCaseNode);
			if ((parentCheckState != CheckState.Checked && parent.Children.IsEmpty()) || (parentCheckState == CheckState.Unchecked && parentHasNoTestCases))										// no children are all not checked
				return false;

			return parent.Children.OfType<ICheckableEntryHost>().All(c => c.CheckableEntry.CheckState == CheckState.Checked);
		}

		/// <summary>
		/// Indeterminate children count as checked here, because only Unchecked is excluded.
		/// </summary>
		static bool AnyChildChecked(TestSuiteEntryContainer parent)
		{
			return parent.Children.OfType<ICheckableEntryHost>().Any(c => c.CheckableEntry.CheckState != CheckState.Unchecked);
		}
	}
}
