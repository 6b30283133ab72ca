/*
 * Binds the add and remove actions of one event and applies EventOperation values to them, with
 * Add removing first by default.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using System;

    internal sealed class EventSet
    {
        private readonly Action remove;
        private readonly Action add;

        /// <summary>
        /// Both actions are required; a null one throws ArgumentNullException.
        /// </summary>
        public EventSet(Action add, Action remove)
        {
            if (add == null)
            {
                throw new ArgumentNullException(nameof(add));
            }

            if (remove == null)
            {
                throw new ArgumentNullException(nameof(remove));
            }

            this.remove = remove;
            this.add = add;
        }

        /// <summary>
        /// With removeImplicit true, the remove action runs before add; with false, only add runs.
        /// </summary>
        public void Add(bool removeImplicit = true)
        {
            var op = removeImplicit ? EventOperation.Add : EventOperation.AddNoImplicitRemove;
            this.Do(op);
        }

        public void Remove()
        {
            this.Do(EventOperation.Remove);
        }

        public void Do(EventOperation op)
        {
            if (op == null)
            {
                throw new ArgumentNullException(nameof(op));
            }

            op.Do(this.remove, this.add);
        }
    }
}
