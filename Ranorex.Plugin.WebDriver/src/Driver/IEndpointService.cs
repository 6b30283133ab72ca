using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ranorex.Plugin.Driver
{
    /// <summary>
    /// Queries a web driver endpoint (status, open sessions).
    /// </summary>
    internal interface IEndpointService
    {
        IEnumerable<BrowserInfo> GetActiveBrowsers(string endpointUrl);
        Task<bool> IsReachableAsync(string endpointUrl);
    }
}
