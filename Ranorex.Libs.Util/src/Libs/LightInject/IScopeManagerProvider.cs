/*
 * Returns the scope manager for a given service factory.
 */
namespace Ranorex.Libs.LightInject
{
    internal interface IScopeManagerProvider
    {
        IScopeManager GetScopeManager(IServiceFactory serviceFactory);
    }
}
