/*
 * Changes the list on the calling thread and forwards each CollectionChanged and PropertyChanged
 * to one captured context through a blocking Send.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace Ranorex.Dex.Client.Common.Mvvm
{
    /// <summary>
    /// Observable collection that may be changed from any thread; change notifications are sent on
    /// the context it was created on.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Captured once at construction; when both the current and the default context are null,
        /// notifications run on the calling thread.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current ?? AsyncDelegateSynchronizationContext.Default;

        public AsyncObservableCollection()
        {
        }

        public AsyncObservableCollection(IEnumerable<T> items) : base(items)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (context == null || SynchronizationContext.Current == context)
            {
                base.OnCollectionChanged(e);
            }
            else
            {
                // Send blocks until the handlers have run, so a worker thread's Add returns only
                // after the UI has seen the change.
                context.Send(_ => base.OnCollectionChanged(e), null);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (context == null || SynchronizationContext.Current == context)
            {
                base.OnPropertyChanged(e);
            }
            else
            {
                // Count and indexer notifications take the same path.
                context.Send(_ => base.OnPropertyChanged(e), null);
            }
        }
    }
}
