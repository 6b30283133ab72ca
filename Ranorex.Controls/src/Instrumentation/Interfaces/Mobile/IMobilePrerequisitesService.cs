using System;
using System.Collections.ObjectModel;
using Ranorex.Core;

namespace Ranorex.Controls.Instrumentation.Interfaces.Mobile
{
    /// <summary>
    /// The device list and the chosen device of the instrumentation wizard's mobile pages.
    /// </summary>
    public interface IMobilePrerequisitesService : IDisposable
    {
        IRemoteEndpoint SelectedEndpoint { get; set; }
        ObservableCollection<IRemoteEndpoint> AvailableEndpoints { get; set; }
        void LoadAvailableEndoints(Action callback = null);
    }
}
