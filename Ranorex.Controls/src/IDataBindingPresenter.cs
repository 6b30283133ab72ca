using System;

namespace Ranorex.Controls
{
  /// <summary>
  /// Declares the public interface of the DataBindingPresenter,
  /// so the unit test can create a mock view.
  /// </summary>
  internal interface IDataBindingPresenter : IDisposable
  {
    /// <summary>
    /// Event is called, when state of the dirt flag changes.
    /// </summary>
    event Action EventDirtyChanged;

    /// <summary>
    /// Gets or sets the dirty flag. If set to true, the OK-button will be enabled.
    /// </summary>
    bool IsDirty { get; }

    /// <summary>
    /// Refreshed the data bindings.
    /// </summary>
    void Refresh();
  }
}
