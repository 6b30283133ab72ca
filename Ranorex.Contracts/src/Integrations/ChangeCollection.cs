/*
 * Base for an ordered, appendable list of changes to tree nodes. The constructor copies the given
 * changes into its own list, Append adds another collection's changes at the end, and subclasses
 * decide how a node's parent is found among the stored changes.
 */
using Ranorex.Common.Validation;
using System.Collections.Generic;

namespace Ranorex.Contracts.Integrations
{
    internal abstract class ChangeCollection<TChange, TObject>
    {
        #region fields
        protected readonly List<TChange> changes;
        #endregion

        #region ctors
        protected ChangeCollection(IEnumerable<TChange> changes)
        {
            // Copying into a new list means later edits to the caller's sequence do not reach this
            // collection.
            this.changes = new List<TChange>(changes);
        }
        #endregion

        #region interface
        public IEnumerable<TChange> Changes => changes;

        public void Append(ChangeCollection<TChange, TObject> changesToAppend)
        {
            changesToAppend.CheckNotNull(nameof(changesToAppend));
            changes.AddRange(changesToAppend.Changes);
        }

        public abstract TObject GetParent(TObject current);
        public abstract TObject TryGetParent(TObject current);
        #endregion
    }
}
