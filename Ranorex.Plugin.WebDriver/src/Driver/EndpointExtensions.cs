using System.Threading.Tasks;
using Ranorex.Core;

namespace Ranorex.Plugin.Driver
{
    internal static class EndpointExtensions
    {
        /// <summary>
        /// Connects a disconnected endpoint again.
        /// </summary>
        public static Task ReconnectAsync(IRemoteEndpoint endpoint)
        {
            return endpoint.ConnectAsync();
        }
    }
}
