/*
 * Changes to studio nodes that find a node's parent among the changed items by comparing ids.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Contracts.Integrations
{
    internal sealed class StudioChangeCollection : ChangeCollection<StudioChange, RxBaseType>
    {
        public StudioChangeCollection(IEnumerable<StudioChange> changes)
            : base(changes)
        { }

        /// <summary>
        /// Single throws when no change, or more than one change, has the parent's id.
        /// </summary>
        public override RxBaseType GetParent(RxBaseType current) =>
            changes.Single(c => c.Item.StudioIdentifier == current.ParentIdentifier).Item;

        /// <summary>
        /// Gives null when no change matches, but still throws when several do.
        /// </summary>
        public override RxBaseType TryGetParent(RxBaseType current) =>
            changes.SingleOrDefault(c => c.Item.StudioIdentifier == current.ParentIdentifier)?.Item;
    }
}
