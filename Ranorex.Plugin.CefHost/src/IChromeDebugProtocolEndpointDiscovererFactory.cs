/*
 * Creates the target discoverer of one debug port, given its number.
 */
namespace Ranorex.Plugin.CefHost
{
    internal interface IChromeDebugProtocolEndpointDiscovererFactory
    {
        IChromeDebugProtocolEndpointDiscoverer CreateDiscoverer(int port);
    }
}
