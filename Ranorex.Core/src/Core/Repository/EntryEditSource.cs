/*
 * Holds a repository editor view, a repository entry and a data provider as weak references, so
 * this object never keeps them alive by itself.
 */
using System;
using Ranorex.Core.Data;

namespace Ranorex.Core.Repository
{
    internal sealed class EntryEditSource : IEntryEditSource
    {
        /// <summary>
        /// Each target may be garbage-collected at any time, so readers must check the result of
        /// TryGetTarget.
        /// </summary>
        private readonly WeakReference<IRepositoryEditorView> repositoryEditorView;
        private readonly WeakReference<IRepositoryEntry> repositoryEntry;
        private readonly WeakReference<IDataProvider> dataProvider;

        public EntryEditSource(IRepositoryEditorView repositoryView, IRepositoryEntry repositoryEntry, IDataProvider dataProvider)
        {
            // A null argument is stored as is, and TryGetTarget then returns false.
            this.repositoryEditorView = new WeakReference<IRepositoryEditorView>(repositoryView);
            this.repositoryEntry = new WeakReference<IRepositoryEntry>(repositoryEntry);
            this.dataProvider = new WeakReference<IDataProvider>(dataProvider);
        }

        /// <summary>
        /// Because the implementation is explicit, these properties are reachable only through an
        /// IEntryEditSource reference.
        /// </summary>
        WeakReference<IRepositoryEditorView> IEntryEditSource.RepositoryEditorView => repositoryEditorView;
        WeakReference<IRepositoryEntry> IEntryEditSource.RepositoryEntry => repositoryEntry;
        WeakReference<IDataProvider> IEntryEditSource.DataProvider => dataProvider;
    }
}
