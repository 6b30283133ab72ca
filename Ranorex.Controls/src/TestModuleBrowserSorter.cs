using System;
using System.Collections;
using System.Windows.Forms;

namespace Ranorex.Controls
{
	/// <summary>
	/// A sorter used to sort the test module browser
	/// </summary>
	public class TestModuleBrowserSorter : IComparer
	{
		private readonly SortOrder sortOrder;

		/// <summary>
		/// Initializes a new instance of the <see cref="TestModuleBrowserSorter"/> class.
		/// </summary>
		/// <param name="sortOrder">The sort order.</param>
		public TestModuleBrowserSorter(SortOrder sortOrder)
		{
			this.sortOrder = sortOrder;
		}

		/// <summary>
		/// Compares the specified objects.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		public int Compare(object x, object y)
		{
			ModuleBrowserNode left = (ModuleBrowserNode)x;
			ModuleBrowserNode right = (ModuleBrowserNode)y;
			if (ModuleBrowserNode.GetCurrentOrAncestorNode<ModuleBrowserGroupNode>(left) != null && ModuleBrowserNode.GetCurrentOrAncestorNode<ModuleBrowserGroupNode>(right) != null)
			{
				return left.Index.CompareTo(right.Index);
			}
			var result = String.Compare(left.Text, right.Text);
			if (sortOrder == SortOrder.Ascending)
				return result;

			return -result;
		}
	}
}
