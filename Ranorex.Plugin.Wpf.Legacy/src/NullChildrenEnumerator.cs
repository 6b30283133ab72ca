/*
 * Answers both logical and visual child requests with an empty sequence and never reads the object
 * passed in, null included.
 */
using System.Collections.Generic;
using System.Windows;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
	//not even calling into external code
	internal sealed class NullChildrenEnumerator : IChildrenEnumerator
	{
		public static readonly IChildrenEnumerator Instance = new NullChildrenEnumerator();

		public IEnumerable<DependencyObject> GetLogicalChildren(DependencyObject depo)
		{
			// Enumerable.Empty hands back a cached empty sequence, so no call allocates.
			return Enumerable.Empty<DependencyObject>();
		}

		public IEnumerable<DependencyObject> GetVisualChildren(DependencyObject depo)
		{
			return Enumerable.Empty<DependencyObject>();
		}
	}
}
