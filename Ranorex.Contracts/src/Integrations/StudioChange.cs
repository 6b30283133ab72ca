/*
 * Describes one studio node change as an item plus an operation: create, update or delete.
 * StudioChange can only be built through its three factory methods, which fix the operation.
 */
using System.IO;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Contracts.Integrations
{
    internal abstract class Change
    {
        protected Change()
        {
        }

        public enum ChangeType
        {
            Create,
            Update,
            Delete
        }
    }

    internal abstract class Change<T> : Change
    {
        public T Item { get; }
        public ChangeType Operation { get; }

        /// <summary>
        /// Prints the operation and then the item, such as "Create" followed by the node's text.
        /// </summary>
        public override string ToString()
            => $"{Operation} {Item}";

        protected Change(T item, ChangeType change)
        {
            Item = item;
            Operation = change;
        }
    }

    internal sealed class StudioChange : Change<RxBaseType>
    {
        /// <summary>
        /// The constructor is private, so callers must pick an operation through Create, Update or
        /// Delete.
        /// </summary>
        private StudioChange(RxBaseType item, ChangeType change)
            : base(item, change)
        {
        }

        public static StudioChange Create(RxBaseType item) =>
            new StudioChange(item, ChangeType.Create);

        public static StudioChange Update(RxBaseType item) =>
            new StudioChange(item, ChangeType.Update);

        public static StudioChange Delete(RxBaseType item) =>
            new StudioChange(item, ChangeType.Delete);
    }
}
