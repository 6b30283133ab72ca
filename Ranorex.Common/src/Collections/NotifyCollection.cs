/*
 * Observable collection that also satisfies INotifyCollection<T>; every constructor only forwards
 * to the matching ObservableCollection<T> base constructor, so change notification comes wholly
 * from the base class.
 */
using System.Collections.Generic;

namespace Ranorex.Common.Collections
{
    /// <inheritdoc />
    public sealed class NotifyCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>, INotifyCollection<T>
    {
        public NotifyCollection()
        {
        }

        public NotifyCollection(IEnumerable<T> collection)
            : base(collection)
        {
        }

#pragma warning disable RECS0098
        public NotifyCollection(List<T> collection)
#pragma warning restore RECS0098
            : base(collection)
        {
        }
    }
}
