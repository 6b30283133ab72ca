using Ranorex.Core.Remote;
using Ranorex.Plugin.Mobile.Device;

namespace Ranorex.Plugin.Mobile.JalvaLor.Bridge
{
    /// <summary>
    /// An endpoint of the remote plug-ins that stands for one mobile device.
    /// </summary>
    internal interface IMobileEndpoint : IEndpoint
    {
        IMobileDevice Device { get; }
    }
}
