/*
 * Finds a TestRail item's parent among the wrapped changes by matching each change's item Id to
 * the item's ParentId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Contracts.Integrations;
using Ranorex.Integrations.TestRail.Core.RestApi.Model;

namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
	internal sealed class TestRailChangeCollection : ChangeCollection<TestRailChange, TestRailItem>
	{
		public TestRailChangeCollection(IEnumerable<TestRailChange> changes)
			: base(changes)
		{
		}

		public override TestRailItem GetParent(TestRailItem current)
		{
			// Throws unless exactly one change carries the parent's Id.
			return changes.Single(c => c.Item.Id == current.ParentId).Item;
		}

		public override TestRailItem TryGetParent(TestRailItem current)
		{
			// Yields null when no change matches, but still throws if several do.
			return changes.SingleOrDefault(c => c.Item.Id == current.ParentId)?.Item;
		}
	}
}
