using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Data;

namespace Ranorex.Controls
{
  /// <summary>
  /// ISynchronizeInvoke lets load callbacks coming from background jobs be marshalled onto the
  /// thread that owns the view.
  /// </summary>
  internal interface IDataCacheView : ISynchronizeInvoke, IWin32Window
  {
    event System.EventHandler Disposed;

    /// <summary>
    /// Gets a value indicating whether the control or one of its child controls currently has the
    /// input focus.
    /// </summary>
    /// <returns>
    /// true if the control or one of its child controls currently has the input focus;
    /// otherwise, false.
    /// </returns>
    bool ContainsFocus { get; }

    /// <summary>
    /// Gets a value indicating whether the control has been created.
    /// </summary>
    /// <returns>
    /// true if the control handle has been created; otherwise, false.
    /// </returns>
    bool IsHandleCreated { get; }

    IEnumerable<string> DataFiles { get; }

    void OnBeforeLoadExecute(BackgroundJobContext context, DataCache dataCache, int remainingJobs);

    /// <summary>
    /// Reports a finished load with its elapsed time in milliseconds, the exception passed in, and
    /// how many jobs remain.
    /// </summary>
    void OnLoadComplete(BackgroundJobContext context, DataCache dataCache, System.Exception loadException, long elapsedMilliseconds, int remainingJobs);

    void OnReloadExternModifiedFileRequested(string FileName);

    /// <summary>
    /// Method to determine whether or not the provided <see cref="DataConnectorConfigWrapper"/> is to be
    /// loaded in a sync context. This method is used by <see cref="DataCache"/> to determine if a
    /// background task must be issued for this <see cref="DataConnectorConfigWrapper"/>.
    /// </summary>
    /// <param name="config">The <see cref="DataConnectorConfigWrapper"/> instance to check.</param>
    /// <returns><c>true</c> if the given <see cref="DataConnectorConfigWrapper"/> is loaded synchronously; otherwise <c>false</c>.</returns>
    bool LoadRowsRequired(DataConnectorConfigWrapper config);
  }
}
