/*
 * Declares the source of the version compatibility rules that an endpoint is checked against.
 */
using Ranorex.Plugin.Mobile.Discovery;

namespace Ranorex.Plugin.Mobile.Device.Compatibility
{
    internal interface ICompatibilityDefinitionProvider
    {
        CompatibilityDefinition GetCompatitiblityMap(EndpointInformation endpoint);
    }
}
