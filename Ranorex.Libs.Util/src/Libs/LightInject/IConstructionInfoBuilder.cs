/*
 * Produces the ConstructionInfo for a single service registration.
 */
namespace Ranorex.Libs.LightInject
{
    internal interface IConstructionInfoBuilder
    {
        ConstructionInfo Execute(Registration registration);
    }
}
