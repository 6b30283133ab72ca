using System.Collections.Generic;
using Ranorex.Controls;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Extension methods to get descendent tree nodes
	/// </summary>
	static class RanorexTreeNodeExtensions
	{
		/// <summary>
		/// Recursively give all descendents
		/// </summary>
		public static			IEnumerable<RanorexTreeNode>	GetDescendants(this RanorexTreeNode node)
		{
			var children =		node.Nodes;
			
			foreach (var c in children)
			{
				yield return	c;
			}
			
			foreach (var c in children)
			{
				foreach (var d in GetDescendants(c))
				{
					yield return	d;
				}
			}
		}
	}
}
