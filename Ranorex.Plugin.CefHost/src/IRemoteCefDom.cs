using static Ranorex.Core.IpcRemotingService;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The DOM service as the host registers it for other processes.
    /// </summary>
    public interface IRemoteCefDom : ICefDom, ICefDomInternal, IPingable
    {
    }
}
