using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
	//logical strategy: iterate logical children of all DO leafs (which are not logical children of their owner), visual strategy: iterate visual children of all DO leafs (which are not visual children of their owner)
	internal sealed class DogChildrenEnumerator : IChildrenEnumerator
	{
		public static readonly IChildrenEnumerator Instance = new DogChildrenEnumerator();

		public IEnumerable<DependencyObject> GetLogicalChildren(DependencyObject depo)
		{
			// Throws InvalidCastException unless the object is a DepoGroup; callers must pick this
			// strategy only for groups.
			var dog = (DepoGroup)depo;

			//iterate over all DO leafs (these are not logical children of downstream DOs sharing the same owner)
			return dog.Leafs.SelectMany(
				x =>
				{
					//get children of particular DO
					return DepoStrategySelection.
						GetChildrenEnumerator(x.Key).
						GetLogicalChildren(x.Key).
						//skip children that belong to the same group
						Where(
							lc =>
							{
								// Only leafs with a non-default LeafType drop children that are
								// members of the same group; default-type leafs keep all their
								// children.
								if (x.Value != default(LeafType))
								{
									return !dog.Contains(lc);
								}
								else
								{
									return true;
								}
							});
				});
		}

		public IEnumerable<DependencyObject> GetVisualChildren(DependencyObject depo)
		{
			// Same cast rule as the logical walk: anything other than a DepoGroup throws here.
			var dog = (DepoGroup)depo;

			//iterate over all DO leafs (these are not visual children of downstream DOs sharing the same owner)
			return dog.Leafs.SelectMany(
				x =>
				{
					//get children of particular DO
					return DepoStrategySelection.
						GetChildrenEnumerator(x.Key).
						GetVisualChildren(x.Key).
						//skip children that belong to the same group
						Where(
							lc =>
							{
								if (x.Value != default(LeafType))
								{
									return !dog.Contains(lc);
								}
								else
								{
									return true;
								}
							});
				});
		}
	}
}
