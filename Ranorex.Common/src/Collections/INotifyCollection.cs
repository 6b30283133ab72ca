using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Ranorex.Common.Collections
{
    /// <summary>
    /// A list that reports changes of its items and of its properties.
    /// </summary>
    public interface INotifyCollection<T> : IList<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
    }
}
