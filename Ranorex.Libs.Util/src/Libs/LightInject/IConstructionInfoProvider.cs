/*
 * Returns the ConstructionInfo for a given service registration.
 */
namespace Ranorex.Libs.LightInject
{
    internal interface IConstructionInfoProvider
    {
        ConstructionInfo GetConstructionInfo(Registration registration);
    }
}
