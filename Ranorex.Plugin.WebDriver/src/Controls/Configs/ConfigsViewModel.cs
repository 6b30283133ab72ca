using Ranorex.Core.Remote;
using Ranorex.Mvvm;

namespace Ranorex.Plugin.Controls.Configs
{
    /// <summary>
    /// The configurations part of an endpoint's details.
    /// </summary>
    internal sealed class ConfigsViewModel : ViewModel
    {
        public ConfigsViewModel(RuntimeEndpoint endpoint)
        {
            Endpoint = endpoint;
        }

        public RuntimeEndpoint Endpoint { get; }
    }
}
