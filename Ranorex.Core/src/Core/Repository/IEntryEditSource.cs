using System;
using Ranorex.Core.Data;

namespace Ranorex.Core.Repository
{
  /// <summary>
  /// Places an edit can come from
  /// </summary>
  internal interface IEntryEditSource
  {
    /// <summary>
    /// The view that was selected while making the change
    /// </summary>
    WeakReference<IRepositoryEditorView> RepositoryEditorView { get; }

    /// <summary>
    /// The repository item changed. "Null" if not from the RepositoryBrowser
    /// </summary>
    WeakReference<IRepositoryEntry> RepositoryEntry { get; }
    
    /// <summary>
    /// The provider the change applies to. "Null" if no provider is related to the change
    /// </summary>
    WeakReference<IDataProvider> DataProvider { get; }
  }
}
