/*
 * Runtime install page that reports whether any runtime is installed and takes part in the page
 * lifecycle.
 */
using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Agent.Logic.ViewModels
{
    public interface IInstallRuntimeViewModel : ICanGoNext, ILifecycleViewModel
    {
        bool RuntimeInstalled { get; }
    }
}
